// Stand-in for the Unity engine (UnityEngine): Random, written from the game's use; plain .NET.
namespace UnityEngine
{
    public static class Random
    {
        private static readonly System.Random s_Rng = new System.Random();

        // Uniform in [0, 1], both ends included.
        public static float value => (float)(s_Rng.Next(0, int.MaxValue) / (double)(int.MaxValue - 1));

        // Float range: both ends included.
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        // Int range: max excluded; returns min when min == max; when max < min the range is (max, min].
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive) return minInclusive;
            if (minInclusive < maxExclusive) return (int)(minInclusive + (long)(s_Rng.NextDouble() * ((long)maxExclusive - minInclusive)));
            return (int)(minInclusive - (long)(s_Rng.NextDouble() * ((long)minInclusive - maxExclusive)));
        }
    }
}
