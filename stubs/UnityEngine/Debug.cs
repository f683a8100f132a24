// Stand-in for UnityEngine.Debug and Application (engine not available here): logs go to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Assert,
        Warning,
        Log,
        Exception
    }

    // The part of Unity's logger the host uses: logEnabled switches console output off.
    public class Logger
    {
        public bool logEnabled = true;
        public LogType filterLogType = LogType.Log;

        public bool IsLogTypeAllowed(LogType logType)
        {
            return logEnabled && (logType == LogType.Exception || logType <= filterLogType);
        }
    }

    public static class Debug
    {
        public static Logger unityLogger { get; } = new Logger();

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, string.Format(format, args)); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().Name + ": " + exception.Message;
            Application.Raise(text, exception.StackTrace ?? "", LogType.Exception);
            if (unityLogger.IsLogTypeAllowed(LogType.Exception))
            {
                Console.Error.WriteLine(exception.ToString());
            }
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                Write(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                Write(LogType.Assert, message);
            }
        }

        // Editor-only drawing: nothing to draw without a scene view.
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Application.Raise(text, "", type);
            if (!unityLogger.IsLogTypeAllowed(type))
            {
                return;
            }
            switch (type)
            {
                case LogType.Warning:
                    Console.WriteLine("Warning: " + text);
                    break;
                case LogType.Error:
                case LogType.Assert:
                    Console.WriteLine("Error: " + text);
                    break;
                default:
                    Console.WriteLine(text);
                    break;
            }
        }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        // Every Debug message, also when console output is off (tests listen here).
        public static event LogCallback logMessageReceived;

        private static string persistentPath;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        // Defaults to a folder under the user's local application data; created when asked for.
        // Host-side: the setter points it elsewhere (tests use a temp folder); PlayerPrefs follow it.
        public static string persistentDataPath
        {
            get
            {
                if (persistentPath == null)
                {
                    persistentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "DefaultCompany", "Luna");
                }
                Directory.CreateDirectory(persistentPath);
                return persistentPath;
            }
            set { persistentPath = value; }
        }

        // Ends the host's loop (EngineLoop.QuitRequested).
        public static void Quit()
        {
            EngineLoop.QuitRequested = true;
        }

        public static void Quit(int exitCode)
        {
            EngineLoop.QuitRequested = true;
        }
    }
}
