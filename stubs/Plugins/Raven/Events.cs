// Stand-in for the Raven asset-pack SDK's events and log output.
using System;

namespace Raven
{
	public enum EventType
	{
		DOWNLOAD_STARTED,
		WRITE_TO_DISK_STARTED,
		WRITE_TO_DISK_COMPLETED,
		UNPACKING_STARTED,
		UNPACKING_COMPLETED
	}

	public class DownloadEventArgs : EventArgs
	{
		public DownloadEventArgs(string url, string httpMessage)
		{
			Url = url;
			HttpMessage = httpMessage;
		}

		public string Url { get; private set; }
		public string HttpMessage { get; private set; }
	}

	public static class EventEmitter
	{
		public static event Action<EventType, EventArgs> EventRaised;
		public static event EventHandler<DownloadEventArgs> DownloadCompleted;
		public static event EventHandler<DownloadEventArgs> DownloadFailed;

		internal static void Raise(EventType eventType)
		{
			if (EventRaised != null)
			{
				EventRaised(eventType, EventArgs.Empty);
			}
		}

		internal static void RaiseDownloadCompleted(object sender, DownloadEventArgs e)
		{
			if (DownloadCompleted != null)
			{
				DownloadCompleted(sender, e);
			}
		}

		internal static void RaiseDownloadFailed(object sender, DownloadEventArgs e)
		{
			if (DownloadFailed != null)
			{
				DownloadFailed(sender, e);
			}
		}
	}

	public static class LogEmitter
	{
		public static void Debug(string message)
		{
			UnityEngine.Debug.Log("Raven: " + message);
		}
	}
}
