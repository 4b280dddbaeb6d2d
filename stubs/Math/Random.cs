// Stand-in for Unity's Random: static xorshift128 generator seeded at startup.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint s0, s1, s2, s3;

        static Random()
        {
            s0 = (uint)(Environment.TickCount ^ Guid.NewGuid().GetHashCode());
            s1 = s0 * 1812433253u + 1u;
            s2 = s1 * 1812433253u + 1u;
            s3 = s2 * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1; s1 = s2; s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        // min..max, both ends included.
        public static float Range(float minInclusive, float maxInclusive)
        {
            float t = (Next() & 0x7FFFFFu) / 8388607f;
            return minInclusive + (maxInclusive - minInclusive) * t;
        }

        // min..max-1 (max excluded); min when there is no such value.
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive >= maxExclusive) return minInclusive;
            return (int)(minInclusive + (long)(Next() % (ulong)((long)maxExclusive - minInclusive)));
        }
    }
}
