// Stand-in for the Google Play Games plugin's social platform (game service, not rebuilt): signs in a local player and keeps every reported score and achievement in memory and logs each achievement report.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		private static PlayGamesPlatform m_instance;

		// achievement id -> progress 0..100, achievement id -> steps, leaderboard id -> best score
		public static Dictionary<string, double> achievementProgress = new Dictionary<string, double>();
		public static Dictionary<string, int> achievementSteps = new Dictionary<string, int>();
		public static Dictionary<string, long> leaderboardScores = new Dictionary<string, long>();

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

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			bool ok = m_localUser.authenticated;
			if (ok)
			{
				long previous;
				if (!leaderboardScores.TryGetValue(board, out previous) || score > previous)
				{
					leaderboardScores[board] = score;
				}
			}
			callback(ok);
		}
	}
}
