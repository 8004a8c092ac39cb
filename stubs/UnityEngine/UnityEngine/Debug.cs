// Stand-in for UnityEngine.Debug (Unity engine), for running the game without Unity. Each call
// prints one line to standard output (warnings and errors with a prefix).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.Out.WriteLine("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Console.Out.WriteLine("Exception: " + exception); }
        public static void LogFormat(string format, params object[] args) { Console.Out.WriteLine(string.Format(format, args)); }

        private static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
