// Stand-in for UnityEngine.Debug, Application, LogType and RuntimePlatform: logs go to the console and Application.logMessageReceived.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum RuntimePlatform { WindowsPlayer = 2, WindowsEditor = 7 }

    public static class Debug
    {
        public static bool isDebugBuild => Engine.developmentBuild;

        public static void Log(object message) => Write(LogType.Log, message);
        /// <summary>
        /// The context object is ignored here, whereas Unity links the log entry to it.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception, Object context = null) =>
            Application.Emit(LogType.Exception, $"{exception.GetType().Name}: {exception.Message}", exception.StackTrace ?? "");

        static void Write(LogType type, object message) => Application.Emit(type, message?.ToString() ?? "Null", Environment.StackTrace);
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isConsolePlatform => false;
        public static int targetFrameRate { get; set; } = -1;
        public static string dataPath => System.IO.Path.Combine(Engine.dataPath, "Game_Data"); // saves go to <data folder>/Saves
        public static string persistentDataPath => Engine.dataPath;
        public static bool quitRequested { get; internal set; }

        /// <summary>
        /// This only prints the URL; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("OpenURL: " + url);
        /// <summary>
        /// This only sets quitRequested; Unity shuts the player down.
        /// </summary>
        public static void Quit() => quitRequested = true;

        internal static void Emit(LogType type, string condition, string stackTrace)
        {
            if (Engine.logToConsole)
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                Console.WriteLine(prefix + condition + (type == LogType.Exception ? "\n" + stackTrace : ""));
            }
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }
    }
}
