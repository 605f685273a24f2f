// Stand-in for Unity's Random: a seedable generator with Unity's range rules.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random rnd = new System.Random();

        public static void InitState(int seed)
        {
            rnd = new System.Random(seed);
        }

        public static float value => (float)rnd.NextDouble();

        /// <summary>
        /// Excludes max; with min above max the range flips and excludes min's side instead, so
        /// Range(5, 0) gives 1..5. Equal bounds give min.
        /// </summary>
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return min + rnd.Next(max - min);
            }
            if (min > max)
            {
                return max + 1 + rnd.Next(min - max);
            }
            return min;
        }

        /// <summary>Both ends included.</summary>
        public static float Range(float min, float max)
        {
            return min + (max - min) * (float)(rnd.Next(0, (1 << 24) + 1) / (double)(1 << 24));
        }
    }
}
