// Stand-in for Unity's Debug (UnityEngine): Log, LogWarning, LogError and LogException print to
// Player.Out; warnings and errors carry a prefix.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message) { return message == null ? "Null" : message.ToString(); }

        public static void Log(object message) { Player.Out.WriteLine(Text(message)); }
        public static void LogWarning(object message) { Player.Out.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Player.Out.WriteLine("Error: " + Text(message)); }
        public static void LogException(Exception exception) { Player.Out.WriteLine("Exception: " + exception); }
    }
}
