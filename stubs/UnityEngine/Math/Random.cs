// Stand-in for the Unity engine: UnityEngine.Random (xorshift128 generator, seedable with InitState).
using System;

namespace UnityEngine
{
	public static partial class Random
	{
		static uint s0, s1, s2, s3;

		static Random() { InitState(Environment.TickCount); }

		public static void InitState(int seed)
		{
			s0 = (uint)seed;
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

		// A float in [0, 1], both ends included.
		public static float value => (Next() & 0x7FFFFFu) / 8388607f;

		// A float in [min, max], both ends included.
		public static float Range(float min, float max) { return min + (max - min) * value; }

		// An int in [min, max), max excluded (in (max, min] when max < min; min when equal).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (min < max) return (int)(min + (long)(Next() % (uint)((long)max - min)));
			return (int)(min - (long)(Next() % (uint)((long)min - max)));
		}
	}
}
