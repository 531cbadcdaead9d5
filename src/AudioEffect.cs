using UnityEngine;

/// <summary>
/// A sound effect on its own AudioSource (jump, swipe, glider loop ...).
/// </summary>
public class AudioEffect : MonoBehaviour
{
	public AudioClip clip;

	AudioSource m_source;

	AudioSource source
	{
		get
		{
			if (m_source == null)
			{
				m_source = GetComponent<AudioSource>();
				if (m_source == null)
				{
					m_source = gameObject.AddComponent<AudioSource>();
				}
				m_source.clip = clip;
			}
			return m_source;
		}
	}

	public void Play()
	{
		source.Play();
	}

	public void Stop()
	{
		source.Stop();
	}
}
