// Stand-in for Unity's UnityEngine.Debug: Log to standard output, warnings, errors and exceptions to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        /// <summary>A release build, as the game ships.</summary>
        public static bool isDebugBuild => false;

        public static void Log(object message)
        {
            Console.Out.WriteLine(Text(message));
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + Text(message));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + Text(message));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("Exception: " + exception);
        }

        private static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
