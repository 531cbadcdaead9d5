/*
 * Keeps a run's counters and score, and the player's coin and diamond totals, loaded from the save
 * on Awake. Pickups and events add points through UpdateScorePopupCounter, which multiplies by the
 * beat-swipe multiplier (1 to maxMultiplier) and doubles it while a timed doubler runs. Beat
 * swipes raise or reset that multiplier. GameOver writes the run into the save once and sends the
 * run-end event, and the Populate methods copy the counters into analytics records.
 */
using UnityEngine;
using VelteNor.Analytics.Events;
using VelteNor.Analytics.Objects;

/// <summary>
/// The numbers of a run (score, coins, diamonds, multiplier, streaks and other counters) and the
/// player's coin and diamond totals, which SaveGame.SaveAllCurrency saves. The run's distance is
/// Track's.
/// </summary>
public class StatsManager : MonoSingleton<StatsManager>
{
	/// <summary>
	/// Base points before the multiplier is applied.
	/// </summary>
	public int coinScore = 10;
	public int diamondScore = 50;
	public int beatSwipeScore = 25;
	public int coinStreamScorePerSecond = 20;
	public int sonicBoomScore = 100;
	/// <summary>
	/// Upper bound that SetMultiplier clamps to.
	/// </summary>
	public int maxMultiplier = 4;
	/// <summary>
	/// Seconds that one doubler pickup lasts.
	/// </summary>
	public float multiplierDoublerDuration = 10f;

	/// <summary>
	/// -1 keeps the doubler off at start, since Time.time is never negative.
	/// </summary>
	float m_doublerEndTime = -1f;
	/// <summary>
	/// Set by the first GameOver and never cleared in this class.
	/// </summary>
	bool m_gameOver;
	int m_multiplier = 1;

	public int totalCoins { get; private set; }
	public int totalDiamonds { get; private set; }

	public int score { get; private set; }
	public int coins { get; private set; }
	public int diamonds { get; private set; }
	public int roadieBoxes { get; private set; }
	public int multiplier { get { return m_multiplier; } private set { m_multiplier = value; } }
	public int beatSwipeSuccesses { get; private set; }
	public int beatSwipeFails { get; private set; }
	public int beatSwipeStreak { get; private set; }
	public int longestBeatSwipeStreak { get; private set; }
	public int stumbles { get; private set; }
	public float glideDistance { get; private set; }
	public int gliderTimesUsed { get; private set; }
	public int slideUnderObstacles { get; private set; }
	public float maxHeight { get; private set; }
	public int coinStreamsCompleted { get; private set; }
	public int sonicBooms { get; private set; }

	public bool multiplierDoublerActive
	{
		get { return Time.time < m_doublerEndTime; }
	}

	public int effectiveMultiplier
	{
		// For example, multiplier 3 with the doubler running gives 6.
		get { return multiplierDoublerActive ? multiplier * 2 : multiplier; }
	}

	protected override void Awake()
	{
		base.Awake();
		// The base Awake runs before the totals are read from the save.
		RefreshFromSave();
	}

	public void RefreshFromSave()
	{
		totalCoins = SaveGame.GetRegularCurrencyNumber();
		totalDiamonds = SaveGame.GetPremiumCurrencyNumber();
	}

	public void AddTotalCoins(int amount)
	{
		totalCoins += amount;
	}

	public void AddTotalDiamonds(int amount)
	{
		totalDiamonds += amount;
	}

	public void SaveCurrencyNow()
	{
		SaveGame.SaveAllCurrency();
		SaveGame.SaveNow();
	}

	// Score and pickups.

	/// <summary>
	/// Adds points times the effective multiplier to the score.
	/// </summary>
	public void UpdateScorePopupCounter(int points)
	{
		// beatSwipeScore 25 at multiplier 2 with the doubler running adds 25 × 4 = 100.
		score += points * effectiveMultiplier;
	}

	/// <summary>
	/// Diamonds and coins (every other currency or ring pickup) count and score; a multiplier
	/// doubler doubles, a roadie box adds a prize.
	/// </summary>
	public void AddPickup(Pickup pickup)
	{
		switch (pickup.GetOnTrackType())
		{
		case OnTrackType.DiamondPickup:
			diamonds++;
			// The totals rise together with the run counts, so they already include the run when
			// the currency is saved.
			totalDiamonds++;
			UpdateScorePopupCounter(diamondScore);
			break;
		case OnTrackType.MultiplerDoublerPickup:
			// The doubler pickup adds no points itself.
			ActivateMultiplierDoubler();
			break;
		case OnTrackType.RoadieBoxPickup:
			roadieBoxes++;
			// The box is counted even when no RoadieBoxManager exists, but only gets a prize when
			// one does.
			if (RoadieBoxManager.Instance != null)
			{
				RoadieBoxManager.Instance.AddAPrize();
			}
			break;
		// Any other pickup type counts and scores as a coin.
		default:
			coins++;
			totalCoins++;
			UpdateScorePopupCounter(coinScore);
			break;
		}
	}

	public void TriggerEvent(StatsEventType type, int value)
	{
		Debug.Log("StatsManager: " + type + " (" + value + ")");
		switch (type)
		{
		case StatsEventType.CoinStreamComplete:
			coinStreamsCompleted++;
			// value counts seconds: 3 gives 60 points before the multiplier.
			UpdateScorePopupCounter(coinStreamScorePerSecond * value);
			break;
		case StatsEventType.SonicBoom:
			sonicBooms++;
			UpdateScorePopupCounter(sonicBoomScore);
			break;
		// Any other event type is only logged.
		case StatsEventType.TutorialComplete:
			SaveGame.SetCompletedTutorial();
			break;
		}
	}

	// Multiplier.

	public int GetCurrentMaxMultiplier()
	{
		return maxMultiplier;
	}

	public void SetMultiplier(int value)
	{
		// Clamped to 1 to maxMultiplier: 0 becomes 1 and 6 becomes 4.
		multiplier = Mathf.Clamp(value, 1, GetCurrentMaxMultiplier());
	}

	public void IncrementMultiplier()
	{
		SetMultiplier(multiplier + 1);
	}

	public void ActivateMultiplierDoubler()
	{
		// A second doubler restarts the 10-second window from now instead of adding to it.
		m_doublerEndTime = Time.time + multiplierDoublerDuration;
	}

	// Beat swipes: each success raises the multiplier and the streak, a failure ends both.

	public void OnBeatSwipeSuccess(BeatSwipe beatSwipe)
	{
		beatSwipeSuccesses++;
		beatSwipeStreak++;
		longestBeatSwipeStreak = Mathf.Max(longestBeatSwipeStreak, beatSwipeStreak);
		Debug.Log("StatsManager: beat swipe " + beatSwipe.direction + " passed, streak " + beatSwipeStreak);
		// The multiplier rises before the points are added, so the first success after a reset
		// scores 25 × 2 = 50.
		IncrementMultiplier();
		UpdateScorePopupCounter(beatSwipeScore);

		// The achievement's count, kept by Achievements under this key, is the best streak so far.
		string achievement = Achievements.m_achievementBeatswipesInARow;
		// With a stored count of 3, the streak reaching 4 adds 1, so the count grows by one for
		// each new best streak.
		if (beatSwipeStreak > PlayerPrefs.GetInt("Achievement_" + achievement))
		{
			Achievements.UpdateIncrementalAchievement(achievement, 1);
		}
	}

	public void OnBeatSwipeFail(BeatSwipe beatSwipe)
	{
		beatSwipeFails++;
		Debug.Log("StatsManager: beat swipe " + beatSwipe.direction + " failed");
		beatSwipeStreak = 0;
		// The doubler's timer is left running.
		SetMultiplier(1);
	}

	// Other run counters.

	public void OnStumble()
	{
		stumbles++;
	}

	public void AddGlideDistance(float distance)
	{
		glideDistance += distance;
	}

	public void AddGliderTimesUsed()
	{
		gliderTimesUsed++;
	}

	public void AddSlideUnderObstacles()
	{
		slideUnderObstacles++;
	}

	public void SetNewHeight(float height)
	{
		maxHeight = Mathf.Max(maxHeight, height);
	}

	/// <summary>
	/// Ends the run once: saves high score, high distance, run count, cumulative score and the
	/// currency, then sends RunEndEvent.
	/// </summary>
	public void GameOver(string endType)
	{
		// Later calls return here, so one instance saves and reports a run only once.
		if (m_gameOver)
		{
			return;
		}
		m_gameOver = true;

		// Without a Track the distance counts as 0.
		float distance = Track.HasInstance() ? Track.inst.distance : 0f;
		Debug.Log("StatsManager: game over (" + endType + "), score " + score + ", distance " + distance + ", coins " + coins + ", diamonds " + diamonds);

		SaveGame.SetHighScoreIfGreater(score);
		if (distance > SaveGame.GetHighDistance())
		{
			SaveGame.SetHighDistance(distance);
		}
		SaveGame.SetCumulativeScore(SaveGame.GetCumulativeScore() + score);
		SaveGame.SetCountOfRuns(SaveGame.GetCountOfRuns() + 1);
		SaveGame.SaveAllCurrency();
		SaveGame.SaveNow();

		new RunEndEvent(endType).Send();
	}

	// Analytics.

	public void PopulateRunEndAnalytics(AnalyticsRecord record, string endType)
	{
		record.Add("end_type", endType);
		record.Add("run_score", score);
		record.Add("run_coins", coins);
		record.Add("run_diamonds", diamonds);
		record.Add("run_roadie_boxes", roadieBoxes);
		record.Add("run_multiplier", multiplier);
		record.Add("run_beat_swipe_successes", beatSwipeSuccesses);
		record.Add("run_beat_swipe_fails", beatSwipeFails);
		record.Add("run_longest_beat_swipe_streak", longestBeatSwipeStreak);
		record.Add("run_stumbles", stumbles);
		record.Add("run_glide_distance", glideDistance);
		record.Add("run_glider_uses", gliderTimesUsed);
		record.Add("run_slide_unders", slideUnderObstacles);
		record.Add("run_max_height", maxHeight);
		record.Add("run_coin_streams_completed", coinStreamsCompleted);
		record.Add("run_sonic_booms", sonicBooms);
	}

	public void PopulateRoadieBoxOpenAnalytics(AnalyticsRecord record, string item, int amount)
	{
		PopulateRoadieBoxOpen(record, "regular", item, amount);
	}

	public void PopulateGeneralSuperRoadieBoxOpenAnalytics(AnalyticsRecord record, string item, int amount)
	{
		PopulateRoadieBoxOpen(record, "general_super", item, amount);
	}

	public void PopulateNodeSpecificRoadieBoxOpenAnalytics(AnalyticsRecord record, string item, int amount)
	{
		PopulateRoadieBoxOpen(record, "node_specific_super", item, amount);
		// The node is the current level of GoalManager.
		record.Add("roadie_box_node", MonoSingleton<GoalManager>.inst.currentLevel);
	}

	void PopulateRoadieBoxOpen(AnalyticsRecord record, string boxType, string item, int amount)
	{
		record.Add("roadie_box_type", boxType);
		record.Add("prize_item", item);
		record.Add("prize_amount", amount);
		record.Add("total_coins", totalCoins);
		record.Add("total_diamonds", totalDiamonds);
	}
}
