// Stand-in for the Unity engine: Debug, writing to the console (errors to stderr).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        // 没有画面，画线不做事
        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }
    }
}
