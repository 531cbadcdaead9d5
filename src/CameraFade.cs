using UnityEngine;

/// <summary>
/// Full-screen fade between two colours; runs on real time so it also fades while the game is
/// frozen. The current colour is kept for the overlay to draw.
/// </summary>
public class CameraFade : MonoSingleton<CameraFade>
{
	Color m_fromColor = Color.clear;
	Color m_toColor = Color.clear;
	float m_startTime;
	float m_duration;

	public Color currentColor { get; private set; }

	public void StartFade(Color fromColor, Color toColor, float duration)
	{
		m_fromColor = fromColor;
		m_toColor = toColor;
		m_startTime = Time.realtimeSinceStartup;
		m_duration = duration;
		currentColor = fromColor;
	}

	void Update()
	{
		float t = m_duration > 0f ? Mathf.Clamp01((Time.realtimeSinceStartup - m_startTime) / m_duration) : 1f;
		currentColor = new Color(Mathf.Lerp(m_fromColor.r, m_toColor.r, t), Mathf.Lerp(m_fromColor.g, m_toColor.g, t),
			Mathf.Lerp(m_fromColor.b, m_toColor.b, t), Mathf.Lerp(m_fromColor.a, m_toColor.a, t));
	}
}
