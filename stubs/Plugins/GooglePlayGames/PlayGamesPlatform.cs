// Stand-in for the Google Play Games plugin's social platform (game service, not rebuilt): signs in a local player, keeps every reported achievement in memory and logs each report; score reports are answered, not kept.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform m_instance;

		// achievement id -> progress 0..100, achievement id -> steps
		public static Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
		public static Dictionary<string, int> achievementSteps = new Dictionary<string, int>();

		private LocalUser m_localUser = new LocalUser();

		public static PlayGamesPlatform Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = new PlayGamesPlatform();
				}
				return m_instance;
			}
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser
		{
			get { return m_localUser; }
		}

		public void IncrementAchievement(string achievementID, int steps, Action<bool> callback)
		{
			bool ok = m_localUser.authenticated;
			if (ok)
			{
				int total;
				achievementSteps.TryGetValue(achievementID, out total);
				achievementSteps[achievementID] = total + steps;
				Debug.Log("PlayGames: achievement " + achievementID + " +" + steps);
			}
			callback(ok);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			bool ok = m_localUser.authenticated;
			if (ok)
			{
				double previous;
				achievementProgress.TryGetValue(achievementID, out previous);
				achievementProgress[achievementID] = Math.Max(previous, progress);
				Debug.Log("PlayGames: achievement " + achievementID + " at " + progress + "%");
			}
			callback(ok);
		}

		// Scores are not kept; the report succeeds once the player is signed in.
		public void ReportScore(long score, string board, Action<bool> callback)
		{
			callback(m_localUser.authenticated);
		}
	}
}
