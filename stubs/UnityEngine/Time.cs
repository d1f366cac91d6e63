// Stand-in for the Unity engine: Time, advanced by EngineHost.Frame (simulated time, also for realtimeSinceStartup).
namespace UnityEngine
{
    public static class Time
    {
        internal static float m_staTime;
        internal static float m_staDeltaTime;
        internal static float m_staRealtime;
        internal static float m_staTimeScale = 1f;
        internal static int m_staFrameCount;

        public static float time
        {
            get { return m_staTime; }
        }

        public static float deltaTime
        {
            get { return m_staDeltaTime; }
        }

        public static float realtimeSinceStartup
        {
            get { return m_staRealtime; }
        }

        public static float timeScale
        {
            get { return m_staTimeScale; }
            set { m_staTimeScale = value < 0f ? 0f : value; }
        }

        public static int frameCount
        {
            get { return m_staFrameCount; }
        }
    }
}
