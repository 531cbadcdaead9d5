/*
 * A CurrencyPickup that reports the DiamondPickup track type.
 */
using UnityEngine;

public class DiamondPickup : CurrencyPickup
{
	public override OnTrackType GetOnTrackType() 
	{
		return OnTrackType.DiamondPickup;
	}
}
