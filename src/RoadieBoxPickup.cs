/*
 * Pickup variant that reports OnTrackType.RoadieBoxPickup as its track type.
 */
using UnityEngine;

public class RoadieBoxPickup : Pickup
{
	public override OnTrackType GetOnTrackType ()
	{
		return OnTrackType.RoadieBoxPickup;
	}
}
