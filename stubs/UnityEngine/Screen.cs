// Stand-in for the Unity engine's Screen: sizes come from EngineHost settings (not the real engine).
namespace UnityEngine
{
	public static class Screen
	{
		internal static int s_width = -1;
		internal static int s_height = -1;

		public static int width { get { return s_width >= 0 ? s_width : EngineHost.screenWidth; } }
		public static int height { get { return s_height >= 0 ? s_height : EngineHost.screenHeight; } }
		public static float dpi { get { return EngineHost.screenDpi; } }

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
		{
			s_width = width;
			s_height = height;
		}
	}
}
