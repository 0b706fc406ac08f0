// Plain stand-in for Unity's Random: a seeded xorshift generator, so a run repeats. The engine
// reseeds it with a fixed seed (EngineReset); InitState reseeds it as in Unity.
// Range(int, int) excludes max; Range(float, float) and value include both ends.
using System;

namespace UnityEngine
{
    public static class Random
    {
        const int DefaultSeed = 12345;

        static int _seed;
        static uint _s0;
        static uint _s1;
        static uint _s2;
        static uint _s3;

        static Random()
        {
            InitState(DefaultSeed);
        }

        // The seed last given. Setting it keeps the number but not the sequence: the game seeds from
        // the clock, and the stand-in's runs must repeat.
        public static int seed
        {
            get { return _seed; }
            set { _seed = value; }
        }

        public static void InitState(int seed)
        {
            _seed = seed;
            // Spreads the seed over the four state words (never all zero).
            _s0 = (uint)seed;
            _s1 = _s0 * 1812433253u + 1u;
            _s2 = _s1 * 1812433253u + 1u;
            _s3 = _s2 * 1812433253u + 1u;
            if ((_s0 | _s1 | _s2 | _s3) == 0u)
            {
                _s0 = 1u;
            }
        }

        internal static void EngineReset()
        {
            InitState(DefaultSeed);
        }

        // A float in [0, 1], both ends included.
        public static float value
        {
            get { return (NextUInt() & 0x7FFFFFu) / 8388607f; }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // An int in [min, max); min when the two are equal. With max below min it lies in (max, min].
        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
            }
            if (min > max)
            {
                return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
            }
            return min;
        }

        // A uniformly spread point inside (or on) the circle of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = value * 2f * Mathf.PI;
                float radius = Mathf.Sqrt(value);
                return new Vector2(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle));
            }
        }

        static uint NextUInt()
        {
            uint t = _s0 ^ (_s0 << 11);
            _s0 = _s1;
            _s1 = _s2;
            _s2 = _s3;
            _s3 = _s3 ^ (_s3 >> 19) ^ t ^ (t >> 8);
            return _s3;
        }
    }
}
