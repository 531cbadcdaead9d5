/*
 * Invisible track trigger that, on its first touch, turns off its collider and the player's input.
 */
using UnityEngine;

public class PickupDisablePlayerInput : OnTrackScript
{
	public override OnTrackType GetOnTrackType() { return OnTrackType.DisablePlayerInput; }

	void Awake()
	{
		this.renderer.enabled = false;
	}

	void OnTriggerEnter(Collider other)
	{
		this.collider.enabled = false;
		MonoSingleton<Player>.inst.SetInputEnabled(false);
	}
}
