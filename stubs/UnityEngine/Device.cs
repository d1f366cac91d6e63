// Stand-in for the Unity engine: device and Android calls that do nothing on a desktop player (Handheld, AndroidJavaClass/Object), UnityException, SendMessageOptions.
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        // 没有视频可播
        public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
        }
    }

    public enum FullScreenMovieControlMode
    {
        CancelOnInput = 2
    }

    public enum FullScreenMovieScalingMode
    {
        Fill = 3
    }

    // 不是安卓：Java 调用不做事，返回默认值
    public class AndroidJavaObject : IDisposable
    {
        public void Call(string methodName, params object[] args)
        {
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
        }

        public T GetStatic<T>(string fieldName)
        {
            // Asking for an AndroidJavaObject gives a new object whose calls do nothing, and other
            // types give their default; Unity reads the Java static field.
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject() : default(T);
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message)
        {
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }
}
