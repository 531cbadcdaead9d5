using System;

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

	public string item;
	public int amount;
}
