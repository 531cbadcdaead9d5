using UnityEngine;

/// <summary>
/// One playing sound of the AudioManager; removes itself once its clip has played through.
/// </summary>
public class AudioObject : MonoBehaviour
{
	AudioSource m_source;
	double m_playedTime;
	double m_lastDspTime;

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
			}
			return m_source;
		}
	}

	public void ApplyCategorySettings(AudioCategorySettings settings)
	{
		source.volume = settings.volume;
		source.bypassListenerEffects = settings.bypassListenerEffects;
	}

	public void Play(AudioClip clip, float volume)
	{
		source.clip = clip;
		source.volume *= volume;
		source.Play();
		m_playedTime = 0;
		m_lastDspTime = AudioSettings.dspTime;
	}

	void Update()
	{
		// Only time while the source is playing counts, so a paused sound is kept.
		double dspTime = AudioSettings.dspTime;
		if (source.isPlaying)
		{
			m_playedTime += dspTime - m_lastDspTime;
		}
		m_lastDspTime = dspTime;

		if (source.clip == null || m_playedTime >= source.clip.length)
		{
			Destroy(gameObject);
		}
	}
}
