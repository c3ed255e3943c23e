// Stand-in for the Unity engine: UnityEngine.Debug (prints to stdout with the log type, raises Application.logMessageReceived).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(LogType.Error, string.Format(format, args)); }

        public static void LogException(Exception exception)
        {
            Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }

        static void Write(LogType type, object message)
        {
            Emit(type, message == null ? "Null" : message.ToString(), "");
        }

        static void Emit(LogType type, string condition, string stackTrace)
        {
            Console.Out.WriteLine("[" + type + "] " + condition + (stackTrace.Length > 0 ? "\n" + stackTrace : ""));
            Application.RaiseLogMessage(condition, stackTrace, type);
        }
    }
}
