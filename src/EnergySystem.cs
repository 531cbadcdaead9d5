using UnityEngine;

/// <summary>
/// The player's energy, in whole levels from 0 to MaxLevel, kept in PlayerPrefs. A new player is
/// full.
/// </summary>
public class EnergySystem
{
	public const int MaxLevel = 5;

	const string kEnergyLevel = "MusicDash.EnergyLevel";

	static EnergySystem s_inst;

	public static EnergySystem inst
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = new EnergySystem();
			}
			return s_inst;
		}
	}

	public int level
	{
		get { return PlayerPrefs.GetInt(kEnergyLevel, MaxLevel); }
		private set
		{
			PlayerPrefs.SetInt(kEnergyLevel, Mathf.Clamp(value, 0, MaxLevel));
			PlayerPrefs.Save();
		}
	}

	public void DrainOneLevel()
	{
		level = level - 1;
	}

	public void Exhaust()
	{
		level = 0;
	}

	public void RefillOneLevel()
	{
		level = level + 1;
	}

	public void FullyRefill()
	{
		level = MaxLevel;
	}
}
