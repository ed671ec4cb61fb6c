// Stand-in for the Unity engine's math types: Random (xorshift128, values in [0, 1] inclusive).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static uint s_X, s_Y, s_Z, s_W;

		static Random() { Seed(Environment.TickCount); }

		static void Seed(int seed)
		{
			s_X = (uint)seed;
			s_Y = s_X * 1812433253u + 1u;
			s_Z = s_Y * 1812433253u + 1u;
			s_W = s_Z * 1812433253u + 1u;
		}

		static uint Next()
		{
			uint t = s_X ^ (s_X << 11);
			s_X = s_Y; s_Y = s_Z; s_Z = s_W;
			s_W = s_W ^ (s_W >> 19) ^ t ^ (t >> 8);
			return s_W;
		}

		public static float value { get { return (Next() & 0x007FFFFF) / 8388607f; } }

		public static float Range(float min, float max)
		{
			float t = value;
			return min + (max - min) * t;
		}

		// Upper bound exclusive; with min > max the result lies in (max, min].
		public static int Range(int min, int max)
		{
			if (min < max) return (int)((long)min + Next() % (uint)((long)max - min));
			if (min > max) return (int)((long)min - Next() % (uint)((long)min - max));
			return min;
		}

		[Obsolete("Use Random.Range instead")]
		public static float RandomRange(float min, float max) { return Range(min, max); }

		[Obsolete("Use Random.Range instead")]
		public static int RandomRange(int min, int max) { return Range(min, max); }
	}
}
