using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays one-shot sounds as AudioObjects set up by their AudioCategory's settings, finds clips by
/// name, and pauses or resumes all game audio.
/// </summary>
public class AudioManager : MonoSingleton<AudioManager>
{
	public const string ClipPath = "Audio/";

	/// <summary>
	/// Indexed by the AudioCategory constants.
	/// </summary>
	public AudioCategorySettings[] categorySettings = new AudioCategorySettings[0];

	Dictionary<string, AudioClip> m_clips = new Dictionary<string, AudioClip>();
	List<AudioSource> m_pausedSources = new List<AudioSource>();
	Dictionary<AudioSource, double> m_scheduledTimes = new Dictionary<AudioSource, double>();

	public AudioClip FindOrRegisterClip(string clipName)
	{
		AudioClip clip;
		if (!m_clips.TryGetValue(clipName, out clip))
		{
			clip = Resources.Load(ClipPath + clipName, typeof(AudioClip)) as AudioClip;
			if (clip == null)
			{
				Debug.LogWarning("AudioManager: no clip named " + clipName);
			}
			m_clips.Add(clipName, clip);
		}
		return clip;
	}

	public void Play(AudioClip clip)
	{
		Play(clip, AudioCategory.Default, null, 1f, transform.position);
	}

	public void Play(AudioClip clip, int category, Transform parent, float volume, Vector3 position)
	{
		if (clip == null)
		{
			return;
		}

		AudioCategorySettings settings = category < categorySettings.Length ? categorySettings[category] : null;
		AudioObject audioObject;
		if (settings != null && settings.audioObjectPrefab != null)
		{
			audioObject = Instantiate(settings.audioObjectPrefab, parent, Space.Self) as AudioObject;
		}
		else
		{
			audioObject = new GameObject(clip.name).AddComponent<AudioObject>();
			audioObject.transform.parent = parent;
		}
		audioObject.transform.position = position;

		if (settings != null)
		{
			settings.UpdateAudioObject(audioObject);
		}
		audioObject.Play(clip, volume);
	}

	/// <summary>
	/// Starts source at a time of the track's song clock (Game.GameplayDspTime). That clock stands
	/// still while paused and the audio clock does not, so Unpause schedules it again.
	/// </summary>
	public void PlayScheduled(AudioSource source, double songTime)
	{
		m_scheduledTimes[source] = songTime;
		source.PlayScheduled(songTime + AudioSettings.dspTime - MonoSingleton<Game>.inst.GameplayDspTime);
	}

	public void Pause()
	{
		foreach (AudioSource source in FindObjectsOfType(typeof(AudioSource)))
		{
			if (source.isPlaying)
			{
				source.Pause();
				m_pausedSources.Add(source);
			}
		}
	}

	public void Unpause()
	{
		foreach (AudioSource source in m_pausedSources)
		{
			double songTime;
			if (source == null)
			{
				continue;
			}
			// A source still waiting for its start keeps that start on the song clock.
			if (m_scheduledTimes.TryGetValue(source, out songTime) && songTime > MonoSingleton<Game>.inst.GameplayDspTime)
			{
				PlayScheduled(source, songTime);
			}
			else
			{
				source.Play();
			}
		}
		m_pausedSources.Clear();
	}
}
