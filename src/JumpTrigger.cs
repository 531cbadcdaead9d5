using UnityEngine;

/// <summary>
/// Forces a jump of its own height and time when the runner reaches its z.
/// </summary>
public class JumpTrigger : MonoBehaviour
{
	public float jumpHeight = 1.0f;
	public float jumpTime = 0.5f;

	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.layer != (int)Layer.Player)
		{
			return;
		}

		// The track runs along -z, so the trigger's z is negative and Player.Move starts the jump
		// once the runner passes it.
		Player.inst.Jump(jumpHeight, jumpTime, transform.position.z);
	}
}
