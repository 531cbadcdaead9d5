// Stand-in for the Raven asset-pack SDK's Unity facade (its storage server can't be had): fetches the pack from a folder or a server on this machine, writes the tar and unpacks it under the data path.
using System;
using System.Collections.Concurrent;
using System.Formats.Tar;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace Raven
{
	public class Unity3d
	{
		// Points the storage root (scheme and host of the pack URL) at a local folder or a server such as http://127.0.0.1:8080;
		// unset, it is the folder RavenStorage in the user's local application data.
		public const string STORAGE_ROOT_VARIABLE = "RAVEN_STORAGE_ROOT";
		// File inside the unpacked pack holding its version.
		public const string VERSION_FILE_NAME = "version.txt";

		private static readonly HttpClient m_http = new HttpClient() { Timeout = TimeSpan.FromSeconds(30) };

		private GameObject m_gameObject;
		private string m_url;
		private string m_tarPath;
		private string m_packDir;
		private RavenMainThread m_mainThread;

		public Unity3d(GameObject gameObject, string url, string fileName, string dirName, string persistentDataPath)
		{
			m_gameObject = gameObject;
			m_url = url;
			m_tarPath = Path.Combine(persistentDataPath, fileName);
			m_packDir = Path.Combine(persistentDataPath, dirName);
		}

		// The unpacked pack's version, "-1" when there is none.
		public string GetAssetPackVersion()
		{
			string path = Path.Combine(m_packDir, VERSION_FILE_NAME);
			return File.Exists(path) ? File.ReadAllText(path).Trim() : "-1";
		}

		public void ResetLocalStorage()
		{
			LogEmitter.Debug("resetting local storage " + m_packDir);
			if (Directory.Exists(m_packDir))
			{
				Directory.Delete(m_packDir, true);
			}
			if (File.Exists(m_tarPath))
			{
				File.Delete(m_tarPath);
			}
		}

		public string FindResource(string path)
		{
			string fullPath = Path.GetFullPath(Path.Combine(m_packDir, path));
			return File.Exists(fullPath) ? fullPath : null;
		}

		// Events are raised on the main thread, from the pack object's Update.
		public void DownloadAssetPack()
		{
			if (m_mainThread == null)
			{
				m_mainThread = m_gameObject.AddComponent<RavenMainThread>();
			}
			string url = ResolveUrl(m_url);
			LogEmitter.Debug("downloading " + url);
			ConcurrentQueue<Action> queue = m_mainThread.queue;
			queue.Enqueue(() => EventEmitter.Raise(EventType.DOWNLOAD_STARTED));
			Task.Run(() => Download(url, queue));
		}

		private void Download(string url, ConcurrentQueue<Action> queue)
		{
			byte[] data;
			string message;
			try
			{
				if (url.StartsWith("http://") || url.StartsWith("https://"))
				{
					using (HttpResponseMessage response = m_http.GetAsync(url).GetAwaiter().GetResult())
					{
						message = (int)response.StatusCode + " " + response.ReasonPhrase;
						if (!response.IsSuccessStatusCode)
						{
							queue.Enqueue(() => EventEmitter.RaiseDownloadFailed(this, new DownloadEventArgs(message)));
							return;
						}
						data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
					}
				}
				else
				{
					data = File.ReadAllBytes(url);
					message = "read " + data.Length + " bytes from " + url;
				}
			}
			catch (Exception e)
			{
				string error = e.Message;
				queue.Enqueue(() => EventEmitter.RaiseDownloadFailed(this, new DownloadEventArgs(error)));
				return;
			}
			queue.Enqueue(() => EventEmitter.RaiseDownloadCompleted(this, new DownloadEventArgs(message)));

			try
			{
				queue.Enqueue(() => EventEmitter.Raise(EventType.WRITE_TO_DISK_STARTED));
				Directory.CreateDirectory(Path.GetDirectoryName(m_tarPath));
				File.WriteAllBytes(m_tarPath, data);
				queue.Enqueue(() => EventEmitter.Raise(EventType.WRITE_TO_DISK_COMPLETED));

				queue.Enqueue(() => EventEmitter.Raise(EventType.UNPACKING_STARTED));
				Directory.CreateDirectory(m_packDir);
				TarFile.ExtractToDirectory(m_tarPath, m_packDir, true);
				queue.Enqueue(() => EventEmitter.Raise(EventType.UNPACKING_COMPLETED));
			}
			catch (Exception e)
			{
				string error = e.Message;
				queue.Enqueue(() => EventEmitter.RaiseDownloadFailed(this, new DownloadEventArgs(error)));
			}
		}

		// The URL with its scheme and host replaced by the storage root.
		private static string ResolveUrl(string url)
		{
			string root = Environment.GetEnvironmentVariable(STORAGE_ROOT_VARIABLE);
			if (string.IsNullOrEmpty(root))
			{
				root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "RavenStorage");
			}
			string path = new Uri(url).AbsolutePath;
			if (root.StartsWith("http://") || root.StartsWith("https://"))
			{
				return root.TrimEnd('/') + path;
			}
			return Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/').Replace('/', Path.DirectorySeparatorChar));
		}
	}

	public class RavenMainThread : MonoBehaviour
	{
		public ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();

		private void Update()
		{
			Action action;
			while (queue.TryDequeue(out action))
			{
				action();
			}
		}
	}
}
