// Stand-in for NGUI's NGUITools helpers the scripts call; logs each widget shown or hidden, as a player would see it.
using UnityEngine;

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state)
	{
		if (go != null)
		{
			if (go.activeSelf != state)
			{
				Debug.Log("NGUI: " + go.name + (state ? " shown" : " hidden"));
			}
			go.SetActive(state);
		}
	}
}
