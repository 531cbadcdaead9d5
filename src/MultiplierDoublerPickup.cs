/*
 * Pickup variant that reports OnTrackType.MultiplerDoublerPickup as its track type.
 */
using UnityEngine;

public class MultiplierDoublerPickup : Pickup
{
	public override OnTrackType GetOnTrackType ()
	{
		return OnTrackType.MultiplerDoublerPickup;
	}
}
