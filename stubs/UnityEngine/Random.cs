// Stand-in for the Unity engine's Random: a seedable System.Random (not the real engine).
namespace UnityEngine
{
	public static class Random
	{
		static int s_seed = 12345;
		static System.Random s_random = new System.Random(s_seed);

		public static int seed
		{
			get { return s_seed; }
			set { s_seed = value; s_random = new System.Random(value); }
		}

		public static float value { get { return (float)s_random.NextDouble(); } }

		// Max is exclusive; returns min when max <= min.
		public static int Range(int min, int max) { return max > min ? s_random.Next(min, max) : min; }

		// Max is inclusive.
		public static float Range(float min, float max) { return min + (max - min) * (float)(s_random.Next(0, (1 << 24) + 1) / (double)(1 << 24)); }
	}
}
