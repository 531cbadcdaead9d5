/*
 * A Platform whose only change is to report the Blocker track type.
 */
using UnityEngine;

public class Blocker : Platform
{
	public override OnTrackType GetOnTrackType()
	{
		return OnTrackType.Blocker;
	}
}
