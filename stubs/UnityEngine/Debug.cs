// Stand-in for Unity's UnityEngine.Debug: one line on standard output per message.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Write(ToText(message));
        public static void LogWarning(object message) => Write("WARNING: " + ToText(message));
        public static void LogError(object message) => Write("ERROR: " + ToText(message));

        public static void LogException(Exception exception)
        {
            string where = string.Empty;
            if (exception.StackTrace != null)
            {
                string first = exception.StackTrace.Split('\n')[0].Trim();
                where = " (" + first + ")";
            }
            Write("ERROR: " + exception.GetType().Name + ": " + exception.Message + where);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        private static string ToText(object message) => message == null ? "Null" : message.ToString();

        private static void Write(string line)
        {
            Console.Out.WriteLine(line);
            Console.Out.Flush();
        }
    }
}
