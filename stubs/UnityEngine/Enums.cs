// Stand-in for small Unity engine enums and UnityException (not the real engine).
using System;

namespace UnityEngine
{
	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}

	public enum Space
	{
		World,
		Self
	}

	public enum SystemLanguage
	{
		English, French, German, Italian, Japanese, Russian, Spanish
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}
