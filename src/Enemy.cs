/*
 * An enemy platform whose trigger starts its Fire animation. The animation then calls OnFireStart,
 * which plays an effect and kills the player if they are in its line of fire.
 */
using UnityEngine;
using UnityEngineEx;

class Enemy : Platform
{
	// Components
	Animator m_animator;
	EffectLocator m_effectLocator;

	// Serialized members
	[SerializeField, HideInInspector]
	Bounds m_bounds;
	
	public override OnTrackType GetOnTrackType()
	{
		return OnTrackType.Enemy;
	}
	
	void Awake()
	{
		m_animator = GetComponent<Animator>();
		m_effectLocator = GetComponent<EffectLocator>();
	}
	
	void OnTriggerEnter(Collider collider)
	{
		m_animator.SetTrigger("Fire");
	}

	// Called through animation
	void OnFireStart()
	{
		if (m_effectLocator != null)
		{
			m_effectLocator.Play();
		}

		Vector3 myPos = transform.position;
		Vector3 playerPos = Player.inst.position;
		// The player is hit only within 2 units in x and with a z greater than the enemy's.
		if (Mathf.Abs(myPos.x - playerPos.x) < 2 && playerPos.z > myPos.z)
		{
			Vector3 boundsSize = m_bounds.size;
			// Half of the largest bounds extent sets the height tolerance. Example: a size of
			// (1,3,2) gives 1.5.
			float boundWidth = Mathf.Max(boundsSize.x, boundsSize.y, boundsSize.z) * 0.5f;
			if (Mathf.Abs(playerPos.y - myPos.y) < boundWidth)
			{
				Player.inst.Kill(false);
			}
		}
	}
	
	// Called through animation
	void OnFireEnd()
	{
	}
}
