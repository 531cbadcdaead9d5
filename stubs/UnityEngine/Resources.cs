// Stand-in for the Unity engine's Resources and TextAsset: registered objects and text files under EngineHost.resourcesRoot (not the real engine).
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] m_bytes;

		public TextAsset(byte[] bytes) { m_bytes = bytes ?? new byte[0]; }

		public string text { get { return Encoding.UTF8.GetString(m_bytes); } }

		public override string ToString() { return text; }
	}

	public static class Resources
	{
		/// <summary>
		/// Only these extensions are tried; a .html, .htm, .yaml or .fnt file, which Unity imports
		/// as a TextAsset, loads as null here.
		/// </summary>
		static readonly string[] s_textExtensions = { ".txt", ".bytes", ".json", ".csv", ".xml" };

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object obj;
			if (EngineHost.s_resources.TryGetValue(path, out obj) && obj != null)
			{
				if (systemTypeInstance.IsInstanceOfType(obj))
				{
					return obj;
				}
				Component c = obj is GameObject && typeof(Component).IsAssignableFrom(systemTypeInstance) ? ((GameObject)obj).GetComponent(systemTypeInstance) : null;
				if (c != null)
				{
					return c;
				}
			}
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (string ext in s_textExtensions)
				{
					string file = Path.Combine(EngineHost.resourcesRoot, path + ext);
					if (File.Exists(file))
					{
						TextAsset asset = new TextAsset(File.ReadAllBytes(file));
						asset.name = Path.GetFileName(path);
						return asset;
					}
				}
			}
			return null;
		}
	}
}
