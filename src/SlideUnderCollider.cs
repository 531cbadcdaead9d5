/*
 * Counts one slid-under obstacle whenever any collider enters this trigger while the player is
 * sliding.
 */
using UnityEngine;

public class SlideUnderCollider : MonoBehaviour
{

	void OnTriggerEnter (Collider other)
	{
		if (MonoSingleton<Player>.inst.IsSliding())
		{
			MonoSingleton<StatsManager>.inst.AddSlideUnderObstacles();
		}
	}

	public void Activate()
	{
		enabled = true;
	}

	public void Deactivate()
	{
		enabled = false;
	}
}
