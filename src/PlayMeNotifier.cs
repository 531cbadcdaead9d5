/*
 * Persistent singleton that schedules reminder notifications when the app is paused. One
 * notification is scheduled for each entry in m_intervals, firing that many hours later. Its text
 * is chosen at random to name an artist or a song from the serialized lists, or a featured-artist
 * message when one is current.
 */
using UnityEngine;

public class PlayMeNotifier : MonoSingleton<PlayMeNotifier>
{
	[SerializeField]
	private int[]		m_intervals;

	[SerializeField]
	private string[]	m_artistNames;

	[SerializeField]
	private string[]	m_songNames;

	private void Awake()
	{
		// A duplicate removes only its component and skips DontDestroyOnLoad.
		if (this != inst) {
			GameObject.Destroy(this);
			return;
		}
		
		DontDestroyOnLoad(gameObject);
	}

	private string GetLocalNotificationText()
	{
		// Random.Range with ints excludes the upper bound. A count of 2 picks case 0 or 1, and a
		// count of 3 also allows case 2.
		int numNotificationTexts = (MonoSingleton<FeaturedArtistManager>.inst.currentArtistInfo == null) ? 2 : 3;

		int indexNotificationText = Random.Range(0, numNotificationTexts);
		
		switch (indexNotificationText)
		{
		case 0: // RANDOM ARTIST SHOUTOUTS			
			string artistTemplateString = Localization.Get("text_lowercase_notif_playme_artist");
			// m_artistNames must hold at least one name, since an empty array leaves index 0 out
			// of range. The same holds for m_songNames below.
			int indexRandomArtist = Random.Range(0, m_artistNames.Length);
			return string.Format(artistTemplateString, m_artistNames[indexRandomArtist]);
			
		case 1: // RANDOM SONG SHOUTOUTS
			string songTemplateString = Localization.Get("text_lowercase_notif_playme_song");
			int indexRandomSong = Random.Range(0, m_songNames.Length);
			return string.Format(songTemplateString, m_songNames[indexRandomSong]);
			
		case 2: // CHECK OUT VIP ARTIST
			return Localization.Get("text_lowercase_notif_playme_vip");
			
		default:
			Debug.LogWarning("Error: cannot find notification text");
			return "Pop Dash";
		}
	}

	private void ScheduleLocalNotification(int delayHours)
	{
		LocalNotification notification = new LocalNotification();
		// Uses local time, so an interval of 24 fires one day after the pause.
		notification.fireDate = System.DateTime.Now.AddHours(delayHours);
		notification.alertBody = GetLocalNotificationText();
		NotificationServices.ScheduleLocalNotification(notification);
	}

	void OnApplicationPause(bool pauseStatus)
	{
		// Reminders are for a player who left: back in the game, the pending ones are dropped.
		NotificationServices.CancelAllLocalNotifications();
		// True when the app is leaving the foreground. On resume only the cancel above runs.
		if (pauseStatus)
		{
			foreach (int hours in m_intervals)
			{
				ScheduleLocalNotification(hours);
			}
		}
	}
}
