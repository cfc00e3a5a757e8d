// Stand-in for UnityEngine.Debug: working replacement that writes the messages to standard output.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, no stack trace is written and there are no context-object overloads.
    /// </summary>
    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
        static void Write(string line) { Console.Out.WriteLine(line); }

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("Warning: " + Text(message)); }
        public static void LogError(object message) { Write("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }
    }
}
