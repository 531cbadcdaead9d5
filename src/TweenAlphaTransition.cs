using UnityEngine;

/// <summary>
/// Fades the NGUI widgets under this object from one alpha to another over duration seconds of
/// real time.
/// </summary>
public class TweenAlphaTransition : MonoBehaviour
{
	public float from = 0f;
	public float to = 1f;
	public float duration = 0.5f;

	private float m_elapsed = -1f;

	public void PlayForward()
	{
		m_elapsed = 0f;
		Apply(from);
	}

	private void Update()
	{
		if (m_elapsed < 0f)
		{
			return;
		}
		m_elapsed += Time.unscaledDeltaTime;
		float t = Mathf.Clamp01(m_elapsed / duration);
		Apply(Mathf.Lerp(from, to, t));
		if (t >= 1f)
		{
			m_elapsed = -1f;
		}
	}

	private void Apply(float alpha)
	{
		foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
		{
			widget.alpha = alpha;
		}
	}
}
