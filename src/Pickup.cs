using UnityEngine;

/// <summary>
/// Collectible base: the first trigger contact records the pickup in StatsManager, plays the coin
/// effect and marks its OnTrack for removal.
/// </summary>
public abstract class Pickup : OnTrackScript
{
    protected bool m_triggered;

    protected virtual void Awake()
    {
        m_triggered = false;
    }

    public override OnTrackType GetOnTrackType()
    {
        return OnTrackType.Pickup;
    }

	void OnTriggerEnter (Collider other)
	{
        // m_triggered is reset only in Awake, so each contact after the first is ignored.
        if (m_triggered)
        {
            return;
        }

        m_triggered = true;

        StatsManager.inst.AddPickup(this);   
        Player.inst.m_effectCoinPickup.Play ();
        
        TrackDestroy();
    }

    /// <summary>
    /// Does nothing when OnInstantiate never supplied an OnTrack.
    /// </summary>
    public void TrackDestroy()
    {
        if(m_onTrack != null)
        {
            m_onTrack.destroy = true;
        }
    }
}
