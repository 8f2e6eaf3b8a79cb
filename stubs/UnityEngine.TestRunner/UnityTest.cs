// Stand-in for the Unity Test Framework's [UnityTest] and [UnityPlatform] (UnityEngine.TestTools), on NUnit 3.14:
// a [UnityTest] returns an IEnumerator that is run through the stand-in engine's frame loop (Engine.Step).
using System;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using NUnit.Framework;
using NUnit.Framework.Interfaces;
using NUnit.Framework.Internal;
using NUnit.Framework.Internal.Builders;
using NUnit.Framework.Internal.Commands;

namespace UnityEngine.TestTools
{
    [AttributeUsage(AttributeTargets.Method)]
    public class UnityTestAttribute : NUnitAttribute, ISimpleTestBuilder, IImplyFixture, IWrapTestMethod
    {
        // built with an expected result so NUnit accepts the IEnumerator return type
        public TestMethod BuildFrom(IMethodInfo method, Test suite) =>
            new NUnitTestCaseBuilder().BuildTestMethod(method, suite, new TestCaseParameters { ExpectedResult = null, TestName = method.Name });

        public TestCommand Wrap(TestCommand command) => new EnumeratorCommand(command.Test);

        class EnumeratorCommand : TestCommand
        {
            long deadline;   // Stopwatch ticks; 0 = no [Timeout]
            int timeout;

            public EnumeratorCommand(Test test) : base(test) { }

            public override TestResult Execute(TestExecutionContext context)
            {
                timeout = context.TestCaseTimeout;
                deadline = timeout > 0 ? context.StartTicks + timeout * Stopwatch.Frequency / 1000 : 0;
                object scope = LogScope.Begin();
                bool passed = false;
                try
                {
                    Frame();   // as in the Unity Test Framework, a frame passes between [SetUp] and the test's first step
                    Run((IEnumerator)((TestMethod)Test).Method.Invoke(context.TestObject, null));
                    passed = true;
                }
                finally
                {
                    LogScope.End(scope, passed);
                }
                if (context.CurrentResult.AssertionResults.Count > 0) context.CurrentResult.RecordTestCompletion();
                else context.CurrentResult.SetResult(ResultState.Success);
                return context.CurrentResult;
            }

            // null (or anything else) = one frame; WaitForSeconds(Realtime) = frames until that much game (real) time
            // passed; a nested enumerator (WaitUntil, any CustomYieldInstruction) runs to its end
            void Run(IEnumerator routine)
            {
                while (routine.MoveNext())
                {
                    switch (routine.Current)
                    {
                        case IEnumerator nested: Run(nested); break;
                        case WaitForSeconds w: for (double end = Time.timeD + w.seconds; Time.timeD < end - 1e-5;) Frame(); break;
                        case WaitForSecondsRealtime w: for (double end = Time.realtime + w.seconds; Time.realtime < end - 1e-5;) Frame(); break;
                        default: Frame(); break;
                    }
                }
            }

            void Frame()
            {
                if (deadline > 0 && Stopwatch.GetTimestamp() > deadline)   // NUnit has given up on this test (its thread is left running)
                    Assert.Fail($"Test exceeded Timeout value of {timeout}ms");
                Engine.Step();
            }
        }
    }

    // Skips the test unless the current platform is one of `include` (WindowsPlayer on Windows; nothing else).
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class)]
    public class UnityPlatformAttribute : NUnitAttribute, IApplyToTest
    {
        /// <summary>
        /// Unity's attribute also takes an exclude list, which this one does not have.
        /// </summary>
        public RuntimePlatform[] include = new RuntimePlatform[0];

        public void ApplyToTest(Test test)
        {
            if (test.RunState == RunState.NotRunnable || include.Length == 0) return;
            if (OperatingSystem.IsWindows() && include.Contains(RuntimePlatform.WindowsPlayer)) return;   // the stand-in is a player
            test.RunState = RunState.Skipped;
            test.Properties.Set(PropertyNames.SkipReason, "Only supported on " + string.Join(", ", include));
        }
    }
}
