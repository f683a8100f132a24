// Stand-in for UnityEngine.Debug and Application (engine not available here): logs go to the console.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().Name + ": " + exception.Message;
            Application.Raise(text, exception.StackTrace ?? "", LogType.Exception);
            Console.Error.WriteLine(exception.ToString());
        }

        // Editor-only drawing: nothing to draw without a scene view.
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        private static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            Application.Raise(text, "", type);
            switch (type)
            {
                case LogType.Warning:
                    Console.WriteLine("Warning: " + text);
                    break;
                case LogType.Error:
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

        // Every Debug message (tests listen here).
        public static event LogCallback logMessageReceived;

        private static string persistentPath;

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            logMessageReceived?.Invoke(condition, stackTrace, type);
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
    }
}
