// Stand-in for the Unity engine: UnityEngine.Random, backed by one System.Random the host may seed.
using System;

namespace UnityEngine
{
    public static class Random
    {
        // Seeded from the clock at start, as Unity does; Host.Reset seeds 0.
        private static System.Random s_Rng = new System.Random((int)DateTime.Now.Ticks);

        public static void InitState(int seed)
        {
            s_Rng = new System.Random(seed);
        }

        // Uniform in [0, 1], both ends included.
        public static float value => s_Rng.Next(0, (1 << 24) + 1) / (float)(1 << 24);

        // Uniform in [min, max], both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // Uniform in [min, max): the maximum is excluded; min when max <= min.
        public static int Range(int min, int max) => max > min ? s_Rng.Next(min, max) : min;

        // A uniformly distributed unit quaternion (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                double u1 = s_Rng.NextDouble(), a = 2.0 * Math.PI * s_Rng.NextDouble(), b = 2.0 * Math.PI * s_Rng.NextDouble();
                double r1 = Math.Sqrt(1.0 - u1), r2 = Math.Sqrt(u1);
                return new Quaternion((float)(r1 * Math.Sin(a)), (float)(r1 * Math.Cos(a)), (float)(r2 * Math.Sin(b)), (float)(r2 * Math.Cos(b)));
            }
        }
    }
}
