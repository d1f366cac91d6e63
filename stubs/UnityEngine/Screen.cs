// Stand-in for the Unity engine: Screen (1280x720 unless SetResolution changes it).
namespace UnityEngine
{
    public static class Screen
    {
        private static int m_staWidth = 1280;
        private static int m_staHeight = 720;
        private static int m_staSleepTimeout = -2;

        public static int width
        {
            get { return m_staWidth; }
        }

        public static int height
        {
            get { return m_staHeight; }
        }

        public static float dpi
        {
            get { return 96f; }
        }

        public static int sleepTimeout
        {
            get { return m_staSleepTimeout; }
            set { m_staSleepTimeout = value; }
        }

        /// <summary>
        /// The fullscreen flag is ignored here; Unity also applies it.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            m_staWidth = width;
            m_staHeight = height;
        }
    }
}
