/*
 * Reports leaderboard scores and achievements to Google Play Games through Unity's Social API.
 * Every report first goes through Authenticate and is sent only if sign-in succeeds; otherwise it
 * is dropped without a retry. Incremental achievements keep a local count in PlayerPrefs under
 * "Achievement_" plus the id. That count is capped at the totals table and written back only after
 * the platform confirms the increment. Awake must run before any report so that Social calls are
 * routed to Play Games.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;

public class Achievements : MonoBehaviour
{
	private delegate void AchievementFunction(); 

	/// <summary>
	/// The leaderboard id is passed as is to Social.ReportScore by PostScore.
	/// </summary>
	private static readonly string m_leaderboardName = "LEADERBOARD_ID";

	public static readonly string m_achievementFinishedTutorial = "ACHIEVEMENT_ID_FINISHED_TUTORIAL";
	public static readonly string m_achievementDistanceReachedInOneRun = "ACHIEVEMENT_ID_DISTANCE_REACHED_IN_ONE_RUN";
	public static readonly string m_achievementCoinsCollectedInOneRun = "ACHIEVEMENT_ID_COINS_COLLECTED_IN_ONE_RUN";
	public static readonly string m_achievementParagliderTotalUses = "ACHIEVEMENT_ID_PARAGLIDER_TOTAL_USES";
	public static readonly string m_achievementBeatswipesInARow = "ACHIEVEMENT_ID_BEATSWIPES_IN_A_ROW";
	public static readonly string m_achievementTimesRevived = "ACHIEVEMENT_ID_TIMES_REVIVED";
	public static readonly string m_achievementRoadieBoxesOpened = "ACHIEVEMENT_ID_ROADIE_BOXES_OPENED";
	public static readonly string m_achievementNodesThreeStarred = "ACHIEVEMENT_ID_NODES_THREE_STARRED";
	public static readonly string m_achievementChangedCostume = "ACHIEVEMENT_ID_CHANGED_COSTUME";
	public static readonly string m_achievementHeadstartsUsed = "ACHIEVEMENT_ID_HEADSTARTS_USED";
	public static readonly string m_achievementShieldsUsed = "ACHIEVEMENT_ID_SHIELDS_USED";
	public static readonly string m_achievementGatesUnlocked = "ACHIEVEMENT_ID_GATES_UNLOCKED";
	public static readonly string m_achievementAllGatesUnlocked = "ACHIEVEMENT_ID_ALL_GATES_UNLOCKED";
	public static readonly string m_achievementLoggedIntoFacebookOnce = "ACHIEVEMENT_ID_LOGGED_INTO_FACEBOOK_ONCE";
	public static readonly string m_achievementBeatFriends = "ACHIEVEMENT_ID_BEAT_FRIENDS";
	
	/// <summary>
	/// The target counts for incremental achievements. Only these keys may be passed to
	/// UpdateIncrementalAchievement, because any other id makes the indexer there throw
	/// KeyNotFoundException.
	/// </summary>
	private static Dictionary<string, int> m_totalsDictionary = new Dictionary<string, int>
	{
		{ m_achievementParagliderTotalUses, 20 },
		{ m_achievementBeatswipesInARow, 75 },
		{ m_achievementTimesRevived, 10 },
		{ m_achievementRoadieBoxesOpened, 10 },
		{ m_achievementNodesThreeStarred, 10 },
		{ m_achievementHeadstartsUsed, 10 },
		{ m_achievementShieldsUsed, 10 },
		{ m_achievementAllGatesUnlocked, 4 },
	};
	
	void Awake()
	{
		// Activate makes Play Games the active Social platform, so it has to run before the
		// Authenticate call below and before any report.
		GooglePlayGames.PlayGamesPlatform.Activate();
		ILocalUser localUser = Social.localUser;
		// Starts sign-in at startup and ignores the result; later reports authenticate again
		// through Authenticate.
		localUser.Authenticate((bool result) => { });
	}
	
	public static void PostScore(int score)
	{
		AddToLog("Authenticating user...");
		Authenticate( () =>
		             {
			AddToLog("Reporting score as " + score);
			// The score goes to the leaderboard id as is, and the result is only logged.
			Social.ReportScore(score, m_leaderboardName, (bool result) =>
			{
				AddToLog("High score posting result success = " + result);
			});
		});
	}

	private static void UpdateAchievementProgress(string achievementName, int progress)
	{
		Authenticate( () =>
		{
			AddToLog("Calling Social.ReportProgress, achievement name = " + achievementName);
			// Progress is a percentage, so 100 marks the achievement as complete.
			Social.ReportProgress(achievementName, progress, (bool result) =>
			{
				AddToLog("Social.ReportProgress called (progress = " + progress + "), result success = " + result);
			});
		});
	}

	public static void CompleteAchievement(string achievementName)
	{
		UpdateAchievementProgress(achievementName, 100);
	}
	
	/// <summary>
	/// The count capped at the total is saved, but the platform is sent the raw amountToAdd. For
	/// example, with a total of 20, 18 saved and 5 added, the count becomes 23, is capped to 20,
	/// and 5 is sent.
	/// </summary>
	public static void UpdateIncrementalAchievement(string achievementName, int amountToAdd)
	{
		// GetInt returns 0 for a key that was never saved, so the first call starts from zero.
		int numTimesSoFar = PlayerPrefs.GetInt("Achievement_" + achievementName);
		int numTimesTotal = m_totalsDictionary[achievementName];
		
		// Once the saved count reaches the total, later calls only log and send nothing.
		if (numTimesSoFar < numTimesTotal)
		{
			// Update our progress and save
			numTimesSoFar += amountToAdd;
			if (numTimesSoFar > numTimesTotal)
				numTimesSoFar = numTimesTotal;
			
			AddToLog("Updating achievement '" + achievementName + "' to " + numTimesSoFar + " out of " + numTimesTotal);
			// Update google play games; the local count is saved once the platform has the report.
			Authenticate( () =>
			             {
				// The lambda captures the capped count, so the value saved below is the one
				// computed before authentication.
				GooglePlayGames.PlayGamesPlatform.Instance.IncrementAchievement(achievementName, amountToAdd, (result) =>
				{
					AddToLog("PlayGamesPlatform.Instance.IncrementAchievement called (amountToAdd = " + amountToAdd + "), result success = " + result);
					// A failed increment leaves the saved count unchanged, so the next call
					// recomputes from the old value.
					if (result)
						PlayerPrefs.SetInt("Achievement_" + achievementName, numTimesSoFar);
				});
			});
		}
		else
		{
			AddToLog("Not updating achievement '" + achievementName + "', amount (" + numTimesSoFar + ") >= total (" + numTimesTotal + ").");
		}
	}
	
	public static void ResetAllAchievements()
	{
	}
	
	/// <summary>
	/// The function is invoked only from inside the sign-in callback when the result is true. A
	/// failed sign-in skips it with no error raised to the caller.
	/// </summary>
	private static void Authenticate(AchievementFunction function)
	{
		AddToLog("Calling Social.localUser.Authenticate...");

		Social.localUser.Authenticate( (bool result) =>
		                              {
			AddToLog(" - Social.localUser.Authenticate result = "+result);
			if (result)
			{
				AddToLog(" - Social.localUser.Authenticate calling function " + function);
				function();
			}
		});
	}
	
	private static void AddToLog(string message)
	{
	}
}
