/*
 * Fills an AnalyticsRecord with the fields shared by every event: the UTC time, build and data
 * versions, the Android device id, the account id from SaveGame, language, screen resolution, and
 * the login and attribution values kept in the save. Each call reads those sources afresh, except
 * the device id, which is fetched from Android once and then kept in a static field.
 */
using System;

using UnityEngine;

namespace VelteNor.Analytics.Objects
{
	/// <summary>
	/// Fields every event carries: when, which build and data, which device, account and session.
	/// </summary>
	public static class MetaData
	{
		/// <summary>
		/// Null until DeviceId first gets a non-null answer from Android.
		/// </summary>
		private static string m_deviceId;

		public static void Populate(AnalyticsRecord record)
		{
			// Millisecond UTC time written with no zone suffix.
			record.Add("event_time", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff"));
			record.Add("app_version", CurrentBundleVersion.version);
			record.Add("data_version", CurrentDataVersion.dataVersion);
			record.Add("device_id", DeviceId());
			record.Add("playfab_id", SaveGame.GetPlayFabUserId());
			record.Add("language", PlayerPrefs.GetString("AppLanguage"));
			record.Add("screen_resolution", ScreenResolution.GetResolutionString());
			record.Add("first_run_country_code", SaveGame.GetFirstRunCountryCode());
			record.Add("current_login_time", SaveGame.GetCurrentLoginTime());
			record.Add("current_login_time_zone", SaveGame.GetCurrentLoginTimeZone());
			record.Add("last_login_time", SaveGame.GetLastLoginTime());
			record.Add("last_login_time_zone", SaveGame.GetLastLoginTimeZone());
			record.Add("first_attributed_network", SaveGame.GetAdjustFirstAttributedNetwork());
			record.Add("first_attributed_campaign", SaveGame.GetAdjustFirstAttributedCampaign());
			record.Add("latest_attributed_network", SaveGame.GetAdjustLatestAttributedNetwork());
			record.Add("latest_attributed_campaign", SaveGame.GetAdjustLatestAttributedCampaign());
		}

		private static string DeviceId()
		{
			if (m_deviceId == null)
			{
				// Reaches Settings.Secure through the current activity's ContentResolver over JNI,
				// so this needs an Android player.
				AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
				AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
				// A null answer leaves the cache empty, so the JNI lookup runs again for the next
				// event.
				m_deviceId = secure.CallStatic<string>("getString", contentResolver, "android_id");
			}
			return m_deviceId;
		}
	}
}
