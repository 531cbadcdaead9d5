// Stand-in for the Raven asset-pack SDK's events and log output.
using System;
using System.Collections.Generic;
using System.Linq;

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
		public DownloadEventArgs(string httpMessage)
		{
			HttpMessage = httpMessage;
		}

		public string HttpMessage { get; private set; }
	}

	public static class EventEmitter
	{
		public static event Action<EventType, EventArgs> EventRaised;
		public static event EventHandler<DownloadEventArgs> DownloadCompleted;
		public static event EventHandler<DownloadEventArgs> DownloadFailed;

		internal static void Raise(EventType eventType)
		{
			foreach (Action<EventType, EventArgs> handler in Live(EventRaised))
			{
				handler(eventType, EventArgs.Empty);
			}
		}

		internal static void RaiseDownloadCompleted(object sender, DownloadEventArgs e)
		{
			foreach (EventHandler<DownloadEventArgs> handler in Live(DownloadCompleted))
			{
				handler(sender, e);
			}
		}

		internal static void RaiseDownloadFailed(object sender, DownloadEventArgs e)
		{
			foreach (EventHandler<DownloadEventArgs> handler in Live(DownloadFailed))
			{
				handler(sender, e);
			}
		}

		// Handlers of destroyed objects (a listener from an earlier run in the same process) are skipped, as a restarted app would have none.
		private static IEnumerable<Delegate> Live(Delegate handlers)
		{
			return handlers == null ? new Delegate[0] : handlers.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object) || (UnityEngine.Object)h.Target != null);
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
