// Stand-in for Unity's Random (UnityEngine.CoreModule): seedable generator (InitState) with Unity's inclusive/exclusive Range rules.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng = new System.Random(Seed());
        static int Seed() { return (int)(System.DateTime.Now.Ticks & 0x7fffffff); }

        /// <summary>
        /// A given seed yields other numbers than in Unity, whose generator differs from
        /// System.Random.
        /// </summary>
        public static void InitState(int seed) { rng = new System.Random(seed); }
        public static float value { get { return (float)rng.NextDouble(); } }
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive);
        }
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (maxExclusive == minInclusive) return minInclusive;
            if (maxExclusive < minInclusive) return maxExclusive + 1 + rng.Next(minInclusive - maxExclusive);
            return rng.Next(minInclusive, maxExclusive);
        }
    }
}
