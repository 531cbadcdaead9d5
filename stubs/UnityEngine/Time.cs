// Stand-in for the Unity engine's Time: simulated, advanced by EngineHost.Step (not the real engine).
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time;
		internal static double s_fixedTime;
		internal static double s_realtime;
		internal static double s_fixedAccumulator;
		internal static float s_deltaTime;
		internal static bool s_inFixedStep;
		internal static int s_frameCount;
		static float s_timeScale = 1f;

		public static float fixedDeltaTime = 0.02f;

		public static float time { get { return (float)(s_inFixedStep ? s_fixedTime : s_time); } }
		public static float deltaTime { get { return s_inFixedStep ? fixedDeltaTime : s_deltaTime; } }
		public static float unscaledDeltaTime { get { return s_frameCount > 0 ? EngineHost.frameTime : 0f; } }
		public static float fixedTime { get { return (float)s_fixedTime; } }
		/// <summary>
		/// Reads a stored value that Reset sets back to 0, unlike Unity, whose clock counts real
		/// seconds since the app started.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_realtime; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Reset()
		{
			s_time = 0;
			s_fixedTime = 0;
			s_realtime = 0;
			s_fixedAccumulator = 0;
			s_deltaTime = 0f;
			s_inFixedStep = false;
			s_frameCount = 0;
			s_timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}
	}
}
