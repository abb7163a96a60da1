// Stand-in for the Unity engine: the seeded random generator (xorshift128, the same sequence for the same seed).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s0, s1, s2, s3;

		static Random()
		{
			InitState((int)(DateTime.Now.Ticks ^ Environment.TickCount64));
		}

		public static int seed
		{
			set { InitState(value); }
		}

		static void InitState(int value)
		{
			s0 = (uint)value;
			s1 = s0 * 1812433253u + 1;
			s2 = s1 * 1812433253u + 1;
			s3 = s2 * 1812433253u + 1;
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1;
			s1 = s2;
			s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		/// <summary>Between min and max, both included.</summary>
		public static float Range(float min, float max)
		{
			double t = (Next() & 0x7FFFFF) / 8388607.0;
			return (float)(min + (max - (double)min) * t);
		}
	}
}
