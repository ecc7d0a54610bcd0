// Stand-in for the game engine's debug log (UnityEngine), written for this project's scripts.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>
        /// Writable and fixed at true here; Unity's is read-only and follows the build.
        /// </summary>
        public static bool isDebugBuild = true;

        public static void Log(object message) { Write(Console.Out, "[Log] ", message, null); }
        public static void Log(object message, Object context) { Write(Console.Out, "[Log] ", message, context); }
        public static void LogWarning(object message) { Write(Console.Out, "[Warning] ", message, null); }
        public static void LogWarning(object message, Object context) { Write(Console.Out, "[Warning] ", message, context); }
        public static void LogError(object message) { Write(Console.Error, "[Error] ", message, null); }
        public static void LogError(object message, Object context) { Write(Console.Error, "[Error] ", message, context); }
        public static void LogException(Exception exception) { Write(Console.Error, "[Exception] ", exception, null); }
        public static void LogException(Exception exception, Object context) { Write(Console.Error, "[Exception] ", exception, context); }

        /// <summary>
        /// No-ops here, unlike Unity, where they draw Scene view lines, clear the console or pause
        /// the Editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color = default(Color), float duration = 0f, bool depthTest = true) {}
        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color), float duration = 0f, bool depthTest = true) {}
        public static void ClearDeveloperConsole() {}
        public static void Break() {}

        static void Write(System.IO.TextWriter writer, string prefix, object message, Object context)
        {
            string text = message == null ? "Null" : message.ToString();
            if (!ReferenceEquals(context, null)) text += " (" + context.name + ")";
            writer.WriteLine(prefix + text);
        }
    }
}
