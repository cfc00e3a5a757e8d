// Stand-in for UnityEngine.Random: working replacement. Seeded from the setting BELVIRIA_SEED when it is set (else from
// the clock), reseeded from it by EngineLoop.OnReset; Range(int,int) excludes max, Range(float,float) and value include it.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static System.Random rng;

        static Random()
        {
            int seed;
            InitState(SettingSeed(out seed) ? seed : Environment.TickCount);
            EngineLoop.OnReset += () => { int s; if (SettingSeed(out s)) InitState(s); };
        }

        static bool SettingSeed(out int seed)
        {
            return int.TryParse(Environment.GetEnvironmentVariable("BELVIRIA_SEED"), out seed);
        }

        public static void InitState(int seed) { rng = new System.Random(seed); }

        // [0, 1], both ends included.
        public static float value { get { return rng.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)rng.NextInt64(min, max);
            return (int)(min - rng.NextInt64(0, (long)min - max));
        }
    }
}
