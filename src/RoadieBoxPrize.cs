using System;
using VelteNor.Analytics.Events;

/// <summary>
/// What a roadie box holds: an amount of "coins" or "gems".
/// </summary>
[Serializable]
public class RoadieBoxPrize
{
	public enum RoadieBoxType
	{
		Regular,
		GeneralSuper,
		NodeSpecificSuper
	}

	public RoadieBoxType type;
	public string item;
	public int amount;

	/// <summary>
	/// Grants the prize, saves the wallet and reports the opening.
	/// </summary>
	public void Open()
	{
		if (item == "gems")
		{
			MonoSingleton<StatsManager>.inst.AddTotalDiamonds(amount);
		}
		else
		{
			MonoSingleton<StatsManager>.inst.AddTotalCoins(amount);
		}
		MonoSingleton<StatsManager>.inst.SaveCurrencyNow();

		new RoadieBoxOpenEvent(type, item, amount).Send();
		Achievements.UpdateIncrementalAchievement(Achievements.m_achievementRoadieBoxesOpened, 1);
	}
}
