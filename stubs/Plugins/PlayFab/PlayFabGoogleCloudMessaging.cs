// Stand-in for the PlayFab SDK's Android push-messaging bridge (device service, not rebuilt): logs the registration and the messages it receives.
namespace PlayFab
{
	public static class PlayFabGoogleCloudMessaging
	{
		public static void registrationComplete(string id, string error)
		{
			UnityEngine.Debug.Log(error == null ? "PlayFab GCM registered: " + id : "PlayFab GCM registration failed: " + error);
		}

		public static void messageReceived(string message)
		{
			UnityEngine.Debug.Log("PlayFab GCM message: " + message);
		}
	}
}
