// Stand-in for the Unity engine's Application: scene loading through EngineHost, persistent data path (not the real engine).
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RhythmRunner");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage { get { return EngineHost.systemLanguage; } }
		public static string loadedLevelName { get { return EngineHost.s_loadedLevel; } }

		public static void LoadLevel(string name) { EngineHost.RequestLoad(name); }
	}
}
