// Plain stand-in for Unity's Debug: messages go to the engine's log (Engine.Logged, printed when
// Engine.EchoLog is set); exceptions are also printed to standard error.
// isDebugBuild is false, as in a release player, and nothing sets it.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Warning = 2,
        Log = 3
    }

    public static class Debug
    {
        public static bool isDebugBuild
        {
            get { return false; }
        }

        public static void Log(object message)
        {
            Engine.Write(LogType.Log, Text(message));
        }

        public static void LogFormat(string format, params object[] args)
        {
            Log(string.Format(format, args));
        }

        public static void LogWarning(object message)
        {
            Engine.Write(LogType.Warning, Text(message));
        }

        public static void LogError(object message)
        {
            Engine.Write(LogType.Error, Text(message));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            LogError(string.Format(format, args));
        }

        public static void LogException(Exception exception)
        {
            Engine.WriteException(exception);
        }

        // Pauses the editor; a player goes on.
        public static void Break()
        {
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
