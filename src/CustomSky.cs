using UnityEngine;

/// <summary>
/// Tints the sky by the scenery of the chunk being run, fading between sceneries.
/// </summary>
public class CustomSky : MonoBehaviour
{
	/// <summary>
	/// Indexed by ChunkScenery.
	/// </summary>
	public Color[] sceneryColors = new Color[0];

	Color m_fromColor;
	Color m_toColor;
	float m_fadeStartTime;
	float m_fadeDuration;

	public Color color { get; private set; }

	public void SetScenery(ChunkScenery scenery, float fadeDuration)
	{
		m_fromColor = color;
		m_toColor = sceneryColors[(int)scenery];
		m_fadeStartTime = Time.time;
		m_fadeDuration = fadeDuration;
		UpdateColor();
	}

	void Update()
	{
		UpdateColor();
	}

	void UpdateColor()
	{
		float t = m_fadeDuration > 0f ? Mathf.Clamp01((Time.time - m_fadeStartTime) / m_fadeDuration) : 1f;
		color = new Color(Mathf.Lerp(m_fromColor.r, m_toColor.r, t), Mathf.Lerp(m_fromColor.g, m_toColor.g, t),
			Mathf.Lerp(m_fromColor.b, m_toColor.b, t), Mathf.Lerp(m_fromColor.a, m_toColor.a, t));
		renderer.material.color = color;
	}
}
