using UnityEngine;

/// <summary>
/// Ballistic motion that takes over the transform while enabled (the player's boombox arcs).
/// </summary>
public class GravityPhysics : MonoBehaviour
{
	public float gravity = 30.0f;

	Vector3 m_velocity;

	public void Enable(Vector3 velocity)
	{
		m_velocity = velocity;
		enabled = true;
	}

	public void Disable()
	{
		enabled = false;
	}

	void FixedUpdate()
	{
		float deltaTime = Time.fixedDeltaTime;
		m_velocity += Vector3.down * gravity * deltaTime;
		transform.position += m_velocity * deltaTime;
	}
}
