// Stand-in for the Unity engine's Random: a System.Random seeded again by EngineHost.Reset (not the real engine).
namespace UnityEngine
{
	public static class Random
	{
		internal static System.Random s_random = new System.Random(12345);

		// Max is exclusive; returns min when max <= min.
		public static int Range(int min, int max) { return max > min ? s_random.Next(min, max) : min; }
	}
}
