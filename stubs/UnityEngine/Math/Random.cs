// Stand-in for the Unity engine: UnityEngine.Random (seedable xorshift generator; Range(int,int) leaves out the maximum, Range(float,float) takes it in).
using System;

namespace UnityEngine
{
    public sealed class Random
    {
        private static int s_Seed;
        private static uint s_X, s_Y, s_Z, s_W;

        static Random()
        {
            // Like Unity, each run starts from a different seed until the game sets one.
            seed = Environment.TickCount;
        }

        // Unity 4's seed property: setting it restarts the sequence.
        public static int seed
        {
            get { return s_Seed; }
            set
            {
                s_Seed = value;
                s_X = (uint)value;
                s_Y = s_X * 1812433253u + 1u;
                s_Z = s_Y * 1812433253u + 1u;
                s_W = s_Z * 1812433253u + 1u;
            }
        }

        private static uint NextUInt()
        {
            uint t = s_X ^ (s_X << 11);
            s_X = s_Y;
            s_Y = s_Z;
            s_Z = s_W;
            s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
            return s_W;
        }

        // A number in [0, 1], both ends included.
        public static float value { get { return (float)((double)NextUInt() / uint.MaxValue); } }

        public static float Range(float min, float max) { return min + (max - min) * value; }

        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return (int)(min + (long)(NextUInt() % (ulong)((long)max - min)));
            return (int)(min - (long)(NextUInt() % (ulong)((long)min - max)));
        }

        public static Vector3 insideUnitSphere
        {
            get { return onUnitSphere * (float)Math.Pow(value, 1.0 / 3.0); }
        }

        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Range(-1f, 1f);
                float angle = Range(0f, Mathf.PI * 2f);
                float r = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(r * (float)Math.Cos(angle), r * (float)Math.Sin(angle), z);
            }
        }
    }
}
