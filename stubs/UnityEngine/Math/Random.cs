// Stand-in for UnityEngine.Random: a deterministic xorshift generator with a fixed start seed; leaves out seeding, state save/restore and the other shapes.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s_State = 0x9E3779B9u;

        static uint Next()
        {
            uint s = s_State;
            s ^= s << 13;
            s ^= s >> 17;
            s ^= s << 5;
            s_State = s;
            return s;
        }

        // Uniform in [0, 1], both ends included as in Unity.
        public static float value => (float)(Next() / (double)uint.MaxValue);

        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (maxInclusive - minInclusive) * value;

        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive == maxExclusive)
                return minInclusive;
            long span = (long)maxExclusive - minInclusive;
            long offset = (long)(Next() % (ulong)Math.Abs(span));
            return (int)(span > 0 ? minInclusive + offset : minInclusive - offset);
        }

        // Uniformly distributed rotation (Shoemake's method).
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, a = 2f * Mathf.PI * value, b = 2f * Mathf.PI * value;
                float s1 = Mathf.Sqrt(1f - u1), s2 = Mathf.Sqrt(u1);
                return new Quaternion(s1 * Mathf.Sin(a), s1 * Mathf.Cos(a), s2 * Mathf.Sin(b), s2 * Mathf.Cos(b));
            }
        }
    }
}
