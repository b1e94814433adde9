// Stand-in for UnityEngine.Debug (Unity engine): writes to standard error with a level prefix.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static void Write(LogType type, string message, string stackTrace = "")
        {
            Console.Error.WriteLine("[" + type + "] " + message);
            Application.RaiseLog(message, stackTrace, type);
        }

        static string Format(string format, object[] args)
        {
            return args == null || args.Length == 0 ? format : string.Format(format, args);
        }

        public static void Log(object message) { Write(LogType.Log, Str(message)); }
        /// <summary>
        /// The context argument is ignored here; in Unity it links the console entry to that
        /// object.
        /// </summary>
        public static void LogFormat(Object context, string format, params object[] args) { Write(LogType.Log, Format(format, args)); }

        public static void LogWarning(object message) { Write(LogType.Warning, Str(message)); }
        public static void LogWarningFormat(string format, params object[] args) { Write(LogType.Warning, Format(format, args)); }

        public static void LogError(object message) { Write(LogType.Error, Str(message)); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, Format(format, args)); }

        public static void LogException(Exception exception) { Write(LogType.Exception, exception.ToString(), exception.StackTrace ?? ""); }

        /// <summary>
        /// Empty here; Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static string Str(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
