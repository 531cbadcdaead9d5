// Stand-in for the Unity engine's WWW: fetches nothing, so its texture is Unity's 8x8 placeholder for a missing picture (not the real engine).
namespace UnityEngine
{
	public class WWW
	{
		public WWW(string url)
		{
		}

		public bool isDone { get { return true; } }

		public Texture2D texture { get { return new Texture2D(8, 8); } }
	}
}
