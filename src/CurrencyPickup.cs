/*
 * Spins a pickup about its local y axis at m_rotationSpeed degrees per second. On instantiation it
 * reapplies the accumulated angle.
 */
using UnityEngine;

public abstract class CurrencyPickup : Pickup
{
	[SerializeField] float m_rotationSpeed = 180;
	
	Vector3 m_eulerAngles = Vector3.zero;
	
	void OnInstantiate(MonoBehaviour parentBehaviour)
	{
		base.OnInstantiate(parentBehaviour);
		transform.localEulerAngles = m_eulerAngles;
	}
	
	void Update()
	{
		m_eulerAngles.y += m_rotationSpeed * Time.deltaTime;
		transform.localEulerAngles = m_eulerAngles;
	}
}
