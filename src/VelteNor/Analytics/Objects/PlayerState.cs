/*
 * Adds the player's saved state to an AnalyticsRecord: progress and best results, coin, gem and
 * shield balances, upgrade levels, run and continue counts, costume, two yes/no flags, lifetime
 * spend and first-play time, each read from SaveGame at call time.
 */
namespace VelteNor.Analytics.Objects
{
	/// <summary>
	/// The player's saved progress and wallet at the time of the event.
	/// </summary>
	public static class PlayerState
	{
		public static void Populate(AnalyticsRecord record)
		{
			record.Add("level", SaveGame.GetLevel());
			// The cumulative score from the save, not the score of the run in progress, which
			// RunState sends as run_score.
			record.Add("current_score", SaveGame.GetCumulativeScore());
			record.Add("high_score", SaveGame.GetHighScore());
			record.Add("high_distance", SaveGame.GetHighDistance());
			record.Add("coins", SaveGame.GetRegularCurrencyNumber());
			record.Add("gems", SaveGame.GetPremiumCurrencyNumber());
			record.Add("shields", SaveGame.GetShieldCount());
			record.Add("headstart_level", SaveGame.GetHeadstartLevel());
			record.Add("shield_level", SaveGame.GetShieldLevel());
			record.Add("total_goal_stars", SaveGame.GetTotalGoalStars());
			record.Add("count_of_runs", SaveGame.GetCountOfRuns());
			record.Add("continue_count", SaveGame.GetContinueCount());
			record.Add("costume", SaveGame.GetCostume());
			// Booleans go out as 1 or 0, as they do in RunState.
			record.Add("completed_tutorial", SaveGame.GetCompletedTutorial() ? 1 : 0);
			record.Add("logged_into_facebook_once", SaveGame.GetLoggedIntoFacebookOnce() ? 1 : 0);
			record.Add("cumulative_usd_spend_in_cents", SaveGame.GetCumulativeUSDSpendInCents());
			record.Add("first_play_time", SaveGame.GetFirstPlayTime());
			record.Add("first_play_time_zone", SaveGame.GetFirstPlayTimeZone());
		}
	}
}
