/*
 * A glider pickup that acts only on the first Player-layer collider to enter it. It marks its
 * track entry for destruction and starts the glider.
 */
using UnityEngine;

public class GliderPickup : Pickup
{
	bool _triggered;
	
	public override OnTrackType GetOnTrackType() 
	{
		return OnTrackType.Pickup;
	}

	protected override void Awake()
	{
		_triggered = false;
	}
	
	void OnTriggerEnter(Collider other) 
	{
		if (other.gameObject.layer != (int)Layer.Player) {
			return;
		}
		// The flag stops repeated triggers from starting the glider more than once.
		if (_triggered == true) {
			return;
		}

		_triggered = true;
		if (m_onTrack != null) {
			m_onTrack.destroy = true;
		}
		Player.inst.TriggerGlider(this);
	}
}
