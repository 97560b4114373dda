// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator behind Unity's API;
// the same seed gives the same numbers on every run.
using System;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Random
    {
        /// <summary>The generator's whole state; serialized as its fields only.</summary>
        [Serializable, JsonObject(MemberSerialization.Fields)]
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        static State s_State;

        static Random() => InitState(0);

        /// <summary>Seeds the generator.</summary>
        public static void InitState(int seed)
        {
            uint s0 = (uint)seed;
            uint s1 = unchecked(s0 * 1812433253u + 1u);
            uint s2 = unchecked(s1 * 1812433253u + 1u);
            uint s3 = unchecked(s2 * 1812433253u + 1u);
            s_State = new State { s0 = s0, s1 = s1, s2 = s2, s3 = s3 };
        }

        public static State state
        {
            get => s_State;
            set => s_State = value;
        }

        static uint Next()
        {
            uint t = s_State.s0 ^ (s_State.s0 << 11);
            s_State.s0 = s_State.s1;
            s_State.s1 = s_State.s2;
            s_State.s2 = s_State.s3;
            s_State.s3 = s_State.s3 ^ (s_State.s3 >> 19) ^ t ^ (t >> 8);
            return s_State.s3;
        }

        /// <summary>A number in [0, 1], both ends included.</summary>
        public static float value => (Next() & 0x7FFFFFu) * (1f / 8388607f);

        /// <summary>A number between min and max, both included.</summary>
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (maxInclusive - minInclusive) * value;

        /// <summary>An integer from min up to but excluding max (min when they are equal).</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            if (minInclusive < maxExclusive)
                return (int)(minInclusive + (long)(Next() % (ulong)((long)maxExclusive - minInclusive)));
            if (minInclusive > maxExclusive)
                return (int)(minInclusive - (long)(Next() % (ulong)((long)minInclusive - maxExclusive)));
            return minInclusive;
        }

        /// <summary>A point on the surface of the unit sphere, uniformly spread.</summary>
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * Mathf.Cos(angle), r * Mathf.Sin(angle), z);
            }
        }

        /// <summary>A point inside the unit sphere, uniformly spread.</summary>
        public static Vector3 insideUnitSphere => onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0);

        /// <summary>A point inside the unit circle, uniformly spread.</summary>
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Range(0f, 2f * Mathf.PI);
                float r = Mathf.Sqrt(value);
                return new Vector2(r * Mathf.Cos(angle), r * Mathf.Sin(angle));
            }
        }

        /// <summary>A rotation drawn uniformly from all rotations.</summary>
        public static Quaternion rotation
        {
            get
            {
                float u1 = value, u2 = Range(0f, 2f * Mathf.PI), u3 = Range(0f, 2f * Mathf.PI);
                float a = Mathf.Sqrt(1f - u1), b = Mathf.Sqrt(u1);
                return new Quaternion(a * Mathf.Sin(u2), a * Mathf.Cos(u2), b * Mathf.Sin(u3), b * Mathf.Cos(u3));
            }
        }
    }
}
