// Stand-in for the Unity engine: Random (Range with Unity's rules: int max exclusive, float max inclusive).
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random m_staRandom = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : m_staRandom.Next(min, max);
        }

        public static float Range(float min, float max)
        {
            // Never returns max here, unlike Unity's float Range, which includes it.
            return min + (float)m_staRandom.NextDouble() * (max - min);
        }
    }
}
