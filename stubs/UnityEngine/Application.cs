// Stand-in for the Unity engine: Application (paths into EngineHost.DataPath, a desktop player platform) and RuntimePlatform.
namespace UnityEngine
{
    public static class Application
    {
        private static int m_staTargetFrameRate = -1;

        public static string dataPath
        {
            get { return EngineHost.DataPath; }
        }

        /// <summary>
        /// Same folder as dataPath here, where Unity gives a separate writable folder for each user
        /// and app.
        /// </summary>
        public static string persistentDataPath
        {
            get { return EngineHost.DataPath; }
        }

        public static string streamingAssetsPath
        {
            get { return EngineHost.DataPath + "/StreamingAssets"; }
        }

        // 桌面播放器：不走安卓、iOS 的分支
        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.WindowsPlayer; }
        }

        public static int targetFrameRate
        {
            get { return m_staTargetFrameRate; }
            set { m_staTargetFrameRate = value; }
        }

        public static string loadedLevelName
        {
            get { return EngineHost.m_staActiveScene; }
        }

        // 没有浏览器可开
        public static void OpenURL(string url)
        {
        }
    }

    // 取值与 Unity 相同
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }
}
