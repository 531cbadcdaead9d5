// Stand-in for the Unity engine's WWW: file paths read from disk, http(s) through HttpClient on a background task (not the real engine).
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly HttpClient s_client = new HttpClient();

		readonly string m_url;
		readonly Task m_task;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url)
		{
			m_url = url;
			m_task = Task.Run(() => Fetch());
		}

		void Fetch()
		{
			try
			{
				if (m_url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || m_url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
				{
					using (HttpResponseMessage response = s_client.GetAsync(m_url).GetAwaiter().GetResult())
					{
						m_bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						if (!response.IsSuccessStatusCode)
						{
							m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
						}
					}
				}
				else
				{
					string path = m_url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(m_url).LocalPath : m_url;
					m_bytes = File.ReadAllBytes(path);
				}
			}
			catch (Exception e)
			{
				m_error = e.GetBaseException().Message;
			}
		}

		public string url { get { return m_url; } }
		public bool isDone { get { return m_task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }

		public string error { get { Wait(); return m_error; } }
		public byte[] bytes { get { Wait(); return m_bytes; } }
		public string text { get { Wait(); return Encoding.UTF8.GetString(m_bytes); } }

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

		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
	}
}
