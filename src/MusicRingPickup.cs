/*
 * Pickup variant that reports OnTrackType.MusicRingPickup as its track type.
 */
using UnityEngine;

public class MusicRingPickup : Pickup
{
	public override OnTrackType GetOnTrackType ()
	{
		return OnTrackType.MusicRingPickup;
	}
}
