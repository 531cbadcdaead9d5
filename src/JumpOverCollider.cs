using UnityEngine;

/// <summary>
/// Trigger volume on the player that is only live while a jump is under way.
/// </summary>
public class JumpOverCollider : MonoBehaviour
{
	Collider m_collider;

	void Awake()
	{
		m_collider = collider;
	}

	public void Activate()
	{
		m_collider.enabled = true;
	}

	public void Deactivate()
	{
		m_collider.enabled = false;
	}
}
