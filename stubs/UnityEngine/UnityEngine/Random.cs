// Stand-in for UnityEngine.Random (Unity engine), for running the game without Unity.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random random = new System.Random();

        // A float between min and max.
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        }

        // An int from min up to, but not including, max (min when the range is empty).
        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive > minInclusive ? random.Next(minInclusive, maxExclusive) : minInclusive;
        }
    }
}
