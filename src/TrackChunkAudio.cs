using UnityEngine;

/// <summary>
/// The song of a chunk: its clip, tempo, length and chyron info, played on its own AudioSource at a
/// scheduled time of the track's song clock (Game.GameplayDspTime).
/// </summary>
public class TrackChunkAudio : MonoBehaviour
{
	public string artist;
	public string title;
	public Texture albumArtTexture;

	public float bpm = 120f;

	public float length;

	public AudioClip audioClip;

	/// <summary>
	/// Resources path of the clip when it is not referenced directly; loaded by EnsureLoaded.
	/// </summary>
	public string audioClipPath;

	/// <summary>
	/// Played by the crossfade sequencer over the transition out of this song.
	/// </summary>
	public AudioClip echoAudioClip;

	double m_startDspTime;

	/// <summary>
	/// Seconds until the scheduled start of the song, 0 once it plays.
	/// </summary>
	public float timeUntilStart
	{
		get { return Mathf.Max(0f, (float)(m_startDspTime - MonoSingleton<Game>.inst.GameplayDspTime)); }
	}

	public void EnsureLoaded()
	{
		if (audioClip == null && !string.IsNullOrEmpty(audioClipPath))
		{
			audioClip = Resources.Load(audioClipPath, typeof(AudioClip)) as AudioClip;
		}
	}

	public void PlayAudio(double dspTime)
	{
		m_startDspTime = dspTime;

		EnsureLoaded();
		if (audioClip == null)
		{
			return;
		}

		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		source.clip = audioClip;
		MonoSingleton<AudioManager>.inst.PlayScheduled(source, dspTime);
	}
}
