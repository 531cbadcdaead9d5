// Stand-in for the Unity engine's WWW: a local file (file:// URL) read on a background task (not the real engine).
using System;
using System.IO;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW
	{
		readonly string m_url;
		readonly Task m_task;
		byte[] m_bytes = new byte[0];

		public WWW(string url)
		{
			m_url = url;
			m_task = Task.Run(() => Fetch());
		}

		void Fetch()
		{
			try
			{
				m_bytes = File.ReadAllBytes(new Uri(m_url).LocalPath);
			}
			catch (IOException)
			{
				// a missing file leaves no bytes: Unity's placeholder texture
			}
		}

		public bool isDone { get { return m_task.IsCompleted; } }

		public byte[] bytes { get { Wait(); return m_bytes; } }

		public Texture2D texture
		{
			get
			{
				Texture2D tex = new Texture2D(8, 8);
				tex.LoadImage(bytes);
				tex.name = Path.GetFileName(m_url);
				return tex;
			}
		}

		// Unity blocks until the download is done when a result is read early.
		void Wait() { m_task.Wait(); }
	}
}
