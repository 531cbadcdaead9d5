// Stand-in for the Fuse Powered ads SDK (ad service, not rebuilt): remembers the preloaded zone and logs and records each ad shown.
using System.Collections.Generic;
using UnityEngine;

public static class AdZone
{
	public const string ShopClosedZone = "ShopClosedZone";
	public const string PlayerDeathForRevives = "PlayerDeathForRevives";
}

public class Fuse
{
	public static readonly Fuse instance = new Fuse();

	public string lastLoadedAd;
	public List<string> shownAds = new List<string>();

	public static void PreloadAd(string zone)
	{
		instance.lastLoadedAd = zone;
	}

	// Shows the zone's ad (the display option has no effect here); a preloaded ad is used up by showing it.
	public static void ShowAd(string zone, bool option)
	{
		Debug.Log("Fuse: showing ad for zone " + zone);
		instance.shownAds.Add(zone);
		if (instance.lastLoadedAd == zone)
		{
			instance.lastLoadedAd = null;
		}
	}
}
