using System;
using UnityEngine;

/// <summary>
/// The daily award: the first startup of a calendar day unlocks the award of the day. A startup on
/// the day after the last one moves on to the next day's award (back to the first after the last),
/// a longer gap starts again at the first.
/// </summary>
public class UIDailyAwardsController : MonoBehaviour
{
	public int[] coinsPerDay = { 250, 500, 750, 1000, 2000 };
	public int[] gemsPerDay = { 0, 0, 1, 2, 5 };
	public UILabel rewardLabel;

	/// <summary>
	/// True, with the day's award saved, on the first call of a new day; when today has already
	/// been counted, true only while the saved award has not been collected.
	/// </summary>
	public bool CheckForUnlockedReward()
	{
		DateTime today = DateTime.Now.Date;
		DateTime lastStartup = SaveGame.GetLastStartupDateTime();
		if (today <= lastStartup)
		{
			int coins = SaveGame.GetLastDailyAwardCoins();
			int gems = SaveGame.GetLastDailyAwardGems();
			rewardLabel.text = coins + " / " + gems;
			return coins > 0 || gems > 0;
		}

		int day = 0;
		if (today == lastStartup.AddDays(1))
		{
			day = (SaveGame.GetLastDailyAwardIndex() + 1) % coinsPerDay.Length;
		}

		SaveGame.SetLastStartupDateTime();
		SaveGame.SetLastDailyAwardIndex(day);
		SaveGame.SetLastDailyAwardCoins(coinsPerDay[day]);
		SaveGame.SetLastDailyAwardGems(gemsPerDay[day]);
		SaveGame.SaveNow();

		rewardLabel.text = coinsPerDay[day] + " / " + gemsPerDay[day];
		Debug.Log("Daily award unlocked: day " + (day + 1) + ", " + coinsPerDay[day] + " coins, " + gemsPerDay[day] + " gems");
		return true;
	}

	/// <summary>
	/// The panel's collect button: pays the saved award into the bank once, then shows the map.
	/// </summary>
	public void Collect()
	{
		MonoSingleton<StatsManager>.inst.AddTotalCoins(SaveGame.GetLastDailyAwardCoins());
		MonoSingleton<StatsManager>.inst.AddTotalDiamonds(SaveGame.GetLastDailyAwardGems());
		SaveGame.SetLastDailyAwardCoins(0);
		SaveGame.SetLastDailyAwardGems(0);
		MonoSingleton<StatsManager>.inst.SaveCurrencyNow();
		PanelController.Instance.ShowMapPanel();
	}
}
