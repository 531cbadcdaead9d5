using UnityEngine;

/// <summary>
/// A boombox on the track: the runner touching it is thrown in an arc onto the next one; the last
/// one of a chain lands the runner back in a lane.
/// </summary>
public class Boombox : MonoBehaviour
{
	public Boombox next;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer != (int)Layer.Player)
		{
			return;
		}

		Player player = Player.inst;
		if (player.IsBoomboxing())
		{
			player.EndBoomboxing();
		}

		if (next != null)
		{
			player.StartBoomboxing(this, next);
		}
	}
}
