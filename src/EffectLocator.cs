using UnityEngine;

/// <summary>
/// Where an effect plays: Play spawns the effect prefab under this transform, so scaling the
/// locator scales the effect.
/// </summary>
public class EffectLocator : MonoBehaviour
{
	public GameObject effectPrefab;

	Effect m_effect;

	public Effect Play()
	{
		GameObject effectObject = Instantiate(effectPrefab, transform, Space.Self) as GameObject;
		m_effect = effectObject.GetComponent<Effect>();
		return m_effect;
	}

	public void Stop()
	{
		if (m_effect != null)
		{
			m_effect.Stop();
			m_effect = null;
		}
	}
}
