// Stand-in for the Unity Test Framework's LogAssert (UnityEngine.TestTools): during a test every log message is
// recorded from Application.logMessageReceived; an error or exception that no LogAssert.Expect matched, or an expected
// message that never came, fails the test at its end.
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;

namespace UnityEngine.TestTools
{
    public static class LogAssert
    {
        /// <summary>
        /// Only the exact text with the given type matches here; Unity's LogAssert also has a Regex
        /// overload, ignoreFailingMessages and NoUnexpectedReceived.
        /// </summary>
        public static void Expect(LogType type, string message) => LogScope.Expect(type, message);
    }

    static class LogScope
    {
        static readonly List<(LogType type, string message)> logged = new List<(LogType, string)>();    // not matched by an expectation
        static readonly List<(LogType type, string message)> expected = new List<(LogType, string)>();  // not met yet
        static object token;   // the open scope

        static bool Failing(LogType type) => type == LogType.Error || type == LogType.Exception || type == LogType.Assert;

        // opens a scope for the current test
        public static object Begin()
        {
            Application.logMessageReceived -= OnLog;
            Application.logMessageReceived += OnLog;
            logged.Clear();
            expected.Clear();
            return token = new object();
        }

        // passed = the test itself passed; only then are the log failures reported
        public static void End(object scope, bool passed)
        {
            if (scope == null || scope != token) return;
            Application.logMessageReceived -= OnLog;
            token = null;
            var unexpected = logged.Where(l => Failing(l.type)).ToList();
            var missing = expected.ToList();
            logged.Clear();
            expected.Clear();
            if (!passed) return;
            if (unexpected.Count > 0) Assert.Fail("Unhandled log message: " + string.Join("\n", unexpected.Select(l => $"[{l.type}] {l.message}")));
            if (missing.Count > 0) Assert.Fail("Expected log did not appear: " + string.Join("\n", missing.Select(l => $"[{l.type}] {l.message}")));
        }

        static void OnLog(string condition, string stackTrace, LogType type)
        {
            int i = expected.FindIndex(e => e.type == type && e.message == condition);
            if (i >= 0) expected.RemoveAt(i); else logged.Add((type, condition));
        }

        public static void Expect(LogType type, string message)
        {
            int i = logged.FindIndex(l => l.type == type && l.message == message);
            if (i >= 0) logged.RemoveAt(i); else expected.Add((type, message));
        }
    }
}
