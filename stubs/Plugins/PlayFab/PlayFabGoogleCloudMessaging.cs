// Stand-in for the PlayFab SDK's Android push-messaging bridge (device service, not rebuilt): keeps the registration and messages it receives.
using System.Collections.Generic;

namespace PlayFab
{
	public static class PlayFabGoogleCloudMessaging
	{
		public static string registrationId;
		public static string registrationError;
		public static List<string> receivedMessages = new List<string>();

		public static void registrationComplete(string id, string error)
		{
			registrationId = id;
			registrationError = error;
			UnityEngine.Debug.Log(error == null ? "PlayFab GCM registered: " + id : "PlayFab GCM registration failed: " + error);
		}

		public static void messageReceived(string message)
		{
			receivedMessages.Add(message);
			UnityEngine.Debug.Log("PlayFab GCM message: " + message);
		}
	}
}
