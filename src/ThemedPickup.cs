using UnityEngine;

/// <summary>
/// Currency pickup whose track type is set per instance.
/// </summary>
public class ThemedPickup : CurrencyPickup
{
	//DE-264 wrath trials
	public OnTrackType m_OnTrackType = OnTrackType.ThemedPickup_BF;

	public override OnTrackType GetOnTrackType ()
	{
		//Returns a pickup based on the m_OnTrackType variable
		return m_OnTrackType;
	}

	//DE-264: Don't add pickup GLOBALLY, only for weekly chest
	void OnTriggerEnter (Collider other)
	{		
		// Replaces the base handler so a weekly goal point is added along with the usual pickup
		// effects.
		if (m_triggered)
		{
			return;
		}
		
		m_triggered = true;

		//Adds a point to the progress bar 
		Game.inst.AddWeeklyGoalPoint();

		StatsManager.inst.AddPickup(this);   
		Player.inst.m_effectCoinPickup.Play ();
		
		TrackDestroy();
	}

}
