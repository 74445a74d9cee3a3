// Stand-in for Unity's UnityEngine.Debug (logs go to stderr and raise Application.logMessageReceived)
// and UnityEngine.StackTraceUtility.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    /// <summary>
    /// Unity also has Assert = 1, which this stub leaves out.
    /// </summary>
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        static readonly object _lock = new object();
        [ThreadStatic] static bool _inHandler;

        public static void Log(object message) => Write(LogType.Log, Text(message), null);
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message), null);
        public static void LogError(object message) => Write(LogType.Error, Text(message), null);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args), null);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        /// <summary>
        /// Draws nothing in this stub; Unity draws the ray in the editor's Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }

        static string Text(object message) => message == null ? "Null" : message.ToString();

        static void Write(LogType type, string message, string stackTrace)
        {
            stackTrace ??= type == LogType.Log || type == LogType.Warning ? "" : new StackTrace(2, true).ToString();
            lock (_lock)
                Console.Error.WriteLine(type == LogType.Log ? message : type + ": " + message);
            // A handler that logs again does not raise the event a second time (no endless loop).
            if (_inHandler) return;
            _inHandler = true;
            try
            {
                Application.RaiseLog(message, stackTrace, type);
            }
            catch (Exception e)
            {
                lock (_lock) Console.Error.WriteLine("Exception in log handler: " + e);
            }
            finally
            {
                _inHandler = false;
            }
        }
    }

    public static class StackTraceUtility
    {
        public static string ExtractStackTrace() => new StackTrace(1, true).ToString();
    }
}
