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
        public static float value => (float)s_Random.NextDouble();
        public static Vector2 insideUnitCircle
        {
            get
            {
                double a = s_Random.NextDouble() * Math.PI * 2, r = Math.Sqrt(s_Random.NextDouble());
                return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
            }
        }
        public static Vector3 insideUnitSphere
        {
            get
            {
                var v = onUnitSphere;
                return v * (float)Math.Pow(s_Random.NextDouble(), 1.0 / 3.0);
            }
        }
        public static Vector3 onUnitSphere
        {
            get
            {
                double z = s_Random.NextDouble() * 2 - 1, a = s_Random.NextDouble() * Math.PI * 2, r = Math.Sqrt(1 - z * z);
                return new Vector3((float)(r * Math.Cos(a)), (float)(r * Math.Sin(a)), (float)z);
            }
        }
        public static Quaternion rotation => Quaternion.Euler(Range(0f, 360f), Range(0f, 360f), Range(0f, 360f));
        public static Color ColorHSV() => new Color(value, value, value, 1f);
    }
}
