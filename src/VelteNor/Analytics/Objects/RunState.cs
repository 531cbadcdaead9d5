/*
 * Adds the run in progress to an AnalyticsRecord. Saved per-run values are always added; equipped
 * power-ups, run score, distance and song come from the Game, StatsManager and Track singletons,
 * each only when HasInstance reports it, so an event sent outside a run simply lacks those keys.
 */
namespace VelteNor.Analytics.Objects
{
	/// <summary>
	/// The run in progress: power-ups bought for it, its score, how far it got and the song playing.
	/// </summary>
	public static class RunState
	{
		public static void Populate(AnalyticsRecord record)
		{
			record.Add("chunks_this_run", SaveGame.GetChunksThisRun());
			// Coin amounts as the save recorded them at level start.
			record.Add("coins_spent_on_shield", SaveGame.GetCoinsSpentOnShieldAtLevelStart());
			record.Add("coins_spent_on_boost", SaveGame.GetCoinsSpentOnBoostAtLevelStart());
			record.Add("coins_spent_on_max_multiplier", SaveGame.GetCoinsSpentOnMaxMultiAtLevelStart());
			record.Add("latest_ad_zone", SaveGame.GetLatestAdZone());
			record.Add("latest_ad_zone_is_auto_complete", SaveGame.GetLatestAdZoneIsAutoComplete());

			if (MonoSingleton<Game>.HasInstance())
			{
				Game game = MonoSingleton<Game>.inst;
				record.Add("shield_equipped", game.shieldEquipped ? 1 : 0);
				record.Add("headstart_equipped", game.headstartEquipped ? 1 : 0);
				record.Add("max_multiplier_equipped", game.maxMultiplierEquipped ? 1 : 0);
			}

			if (MonoSingleton<StatsManager>.HasInstance())
			{
				record.Add("run_score", MonoSingleton<StatsManager>.inst.score);
			}

			if (MonoSingleton<Track>.HasInstance())
			{
				Track track = MonoSingleton<Track>.inst;
				record.Add("distance", track.distance);
				record.Add("run_started", track.runStarted ? 1 : 0);
				// Song keys need both a current chunk and its audio; otherwise they are left out
				// rather than sent empty.
				if (track.currentChunk != null && track.currentChunk.chunkAudio != null)
				{
					record.Add("song_artist", track.currentChunk.chunkAudio.artist);
					record.Add("song_title", track.currentChunk.chunkAudio.title);
				}
			}
		}
	}
}
