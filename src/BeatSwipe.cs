/*
 * Runs one swipe prompt on the track that waits for the player's directional input. Awake either
 * caches components and hides the arrow on its first call, or only resets state, materials and
 * arrow alpha on later calls. While Ready, Update fails the swipe if the player passes it at the
 * same height, and otherwise lifts and fades the arrow as the player approaches. Entering the
 * trigger makes this the static current swipe. SetCurrentDirection then checks input against it
 * and calls Success or Fail, which swap materials, play an effect, report to StatsManager and
 * clear the current swipe.
 */
using UnityEngine;

public class BeatSwipe : OnTrackScript
{
	public enum Direction
	{
		Left,
		Right,
		Up,
		Down,
		Tap,
	};
	
	enum State
	{
		Ready,
		Success,
		Failed,
	};
	
	public Direction direction;
	public Transform m_arrow;

	public EffectLocator m_successEffect;
	public EffectLocator m_failEffect;
	/// <summary>
	/// Local y of the arrow recorded on the first Awake; Update adds its distance-based offset to
	/// this base.
	/// </summary>
	float m_initialArrowHeight = 0;
	MaterialSwap[] m_materialSwaps;
	/// <summary>
	/// Separates the first Awake, which caches components and the arrow height, from later calls,
	/// which only reset state, materials and arrow alpha.
	/// </summary>
	bool m_initialized = false;
	
	/// <summary>
	/// Swaps only the MaterialSwap components whose id matches; the others are left as they are.
	/// </summary>
	void SwapMaterials(string id)
	{
		for (int i = 0; i < m_materialSwaps.Length; ++i) {
			MaterialSwap materialSwap = m_materialSwaps[i];
			if (materialSwap.id == id)
			{
				materialSwap.Swap();
			}
		}
	}
	
	void RevertMaterials(string id)
	{
		for (int i = 0; i < m_materialSwaps.Length; ++i) {
			MaterialSwap materialSwap = m_materialSwaps[i];
			if (materialSwap.id == id)
			{
				materialSwap.Revert();
			}
		}
	}

	void Awake()
	{
		if (!m_initialized)
		{
			m_initialized = true;
			m_state = State.Ready;
			m_transform = transform;
			m_boxCollider = GetComponent<BoxCollider>();
			m_materialSwaps = this.GetComponentsInDescendants<MaterialSwap>();
			
			for (int i = 0; i < m_materialSwaps.Length; ++i) {
				MaterialSwap swap = m_materialSwaps[i];
				swap.Revert();
			}
			
			// renderer.materials returns this renderer's own material instances, so the alpha
			// changes below affect only this arrow.
			m_arrowMaterials = m_arrow.renderer.materials;
			for (int i = 0; i < m_arrowMaterials.Length; ++i) {
				Material material = m_arrowMaterials[i];
				Color color = material.color;
				color.a = 0.0f;
				material.color = color;
			}

			m_initialArrowHeight = m_arrow.localPosition.y;
		}
		else
		{
			m_state = State.Ready;

			for (int i = 0; i < m_materialSwaps.Length; ++i) {
				MaterialSwap swap = m_materialSwaps[i];
				swap.Revert();
			}
			
			for (int i = 0; i < m_arrowMaterials.Length; ++i) {
				Material material = m_arrowMaterials[i];
				Color color = material.color;
				color.a = 0.0f;
				material.color = color;
			}
		}
	}
	
	void Update()
	{
		if (m_state == State.Ready)
		{
			float playerZ = Player.inst.position.z;
			Vector3 curPos = m_transform.position;
			float groundHeight = Player.inst.groundHeight;
			// The pass-by fail check only runs within one unit of the player's ground height.
			bool atSameHeight = Mathf.Abs(curPos.y - groundHeight) < 1;
			if (atSameHeight)
			{
				// Negative once the player's z is below the collider's minimum z, meaning the
				// player went past without any input.
				float distZ = playerZ - m_boxCollider.bounds.min.z;
				if (distZ < 0)
				{
					Fail();
					return;
				}
			}
			
			Vector3 arrowPos = m_arrow.localPosition;
			float dist = playerZ - m_arrow.position.z;
			float speed = 0.1f;
			float clampDist = 20.0f;
			// Example: with the player 50 units from the arrow in z, offset is 5, so the arrow
			// rises 5 and alpha is 1 - 5/20 = 0.75. From 200 units on, alpha is 0. When dist is
			// zero or negative, offset and lift are 0 and alpha is 1.
			float offset = Mathf.Max(dist * speed, 0);
			arrowPos.y = m_initialArrowHeight + offset;
			m_arrow.localPosition = arrowPos;
			
			float alpha = 1.0f - (Mathf.Clamp01(offset / clampDist));
			for (int i = 0; i < m_arrowMaterials.Length; ++i) {
				Material material = m_arrowMaterials[i];
				Color color = material.color;
				color.a = alpha;
				material.color = color;
			}
		}
	}
	
	void OnTriggerEnter()
	{
		// Input is applied to whichever swipe's trigger was entered last.
		sm_current = this;
	}

	public static void SetCurrentDirection(Direction direction)
	{
		// Only a Ready swipe reacts, so input after it has resolved or with no current swipe does
		// nothing.
		if (sm_current != null && sm_current.m_state == State.Ready)
		{
			if (sm_current.direction == direction) {
				sm_current.Success();
			} else {
				sm_current.Fail();
			}
		}
	}
	
	public static bool IsOnABeatSwipe()
	{
		return sm_current != null;
	}

	public static Direction GetCurrentDirection()
	{
		// Dereferences sm_current directly, so call this only while IsOnABeatSwipe returns true.
		return sm_current.direction;
	}
	void Fail()
	{
		m_state = State.Failed;
		SwapMaterials("OnFail");
		PlayFailEffect();
		StatsManager.inst.OnBeatSwipeFail(this);
		// Clearing the current swipe makes IsOnABeatSwipe false until another trigger is entered.
		sm_current = null;
	}
	void Success()
	{
		m_state = State.Success;
		SwapMaterials("OnSuccess");
		PlaySuccessEffect();
		StatsManager.inst.OnBeatSwipeSuccess(this);
		sm_current = null;
	}
	public override OnTrackType GetOnTrackType()
	{
		return OnTrackType.BeatSwipe;
	}
		
	private void PlaySuccessEffect()
	{
		if (m_successEffect != null)
			m_successEffect.Play();
	}
	
	private void PlayFailEffect()
	{
		if (m_failEffect != null)
			m_failEffect.Play();
	}

	State m_state = State.Ready;
	Transform m_transform;
	BoxCollider m_boxCollider;
	Material[] m_arrowMaterials;
	static BeatSwipe sm_current;
}
