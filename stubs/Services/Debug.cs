// Stand-in for Unity's Debug: writes log lines to standard error (unless quiet) and keeps the last
// ones in a list; DrawLine/DrawRay draw nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Debug
    {
        // Silences the output to standard error; entries are still recorded.
        internal static bool quiet;

        // The latest log lines, "Log: ...", "Warning: ...", "Error: ...", "Exception: ...".
        internal static readonly List<string> entries = new List<string>();
        private const int MaxEntries = 1000;

        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }
        public static void LogException(Exception exception, Object context) { Write("Exception", exception); }
        public static void LogFormat(string format, params object[] args) { Write("Log", string.Format(format, args)); }

        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f, bool depthTest = true) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f, bool depthTest = true) { }

        private static void Write(string kind, object message)
        {
            // Unity prints "Null" for a null message.
            string line = kind + ": " + (message == null ? "Null" : message.ToString());
            lock (entries)
            {
                entries.Add(line);
                if (entries.Count > MaxEntries) entries.RemoveRange(0, entries.Count - MaxEntries);
            }
            if (!quiet) Console.Error.WriteLine(line);
        }

        internal static void EngineReset()
        {
            lock (entries) entries.Clear();
        }
    }
}
