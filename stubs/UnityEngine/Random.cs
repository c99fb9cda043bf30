// Stand-in for Unity's API: UnityEngine.Random (repeatable: Driver.Start seeds it with a fixed seed).
using System;

namespace UnityEngine
{
    public static class Random
    {
        internal const int DefaultSeed = 20480;
        static System.Random s_Random = new System.Random(DefaultSeed);

        public static void InitState(int seed) { s_Random = new System.Random(seed); }

        /// <summary>An int in [min, max) (min if max &lt;= min).</summary>
        public static int Range(int minInclusive, int maxExclusive)
            => maxExclusive <= minInclusive ? minInclusive : s_Random.Next(minInclusive, maxExclusive);
        /// <summary>A float in [min, max], both inclusive.</summary>
        public static float Range(float minInclusive, float maxInclusive)
            => minInclusive + (float)s_Random.NextDouble() * (maxInclusive - minInclusive);
    }
}
