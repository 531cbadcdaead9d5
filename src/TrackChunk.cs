using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One song's stretch of track: its kits in order (Track appends the transition kit), its audio,
/// speed, difficulty and scenery, and the song-clock times Track fills in when it schedules it.
/// </summary>
public class TrackChunk : MonoBehaviour
{
	public List<TrackKit> kits = new List<TrackKit>();
	public TrackKit transitionKit;
	public TrackChunkAudio chunkAudio;
	public TrackChunkDifficulty difficulty;
	public ChunkScenery scenery;
	public float playerSpeed = 20f;
	public Vector3 kitScale = Vector3.one;

	[HideInInspector]
	public bool entered;
	[HideInInspector]
	public double chunkStartTime;
	[HideInInspector]
	public double chunkEndTime;
	[HideInInspector]
	public float transitionPhase1Time;
	[HideInInspector]
	public float transitionPhase2Time;
	[HideInInspector]
	public Vector3 startingPoint;
	[HideInInspector]
	public TrackChunk nextChunk;

	float m_skyFadeTime = -1f;
	bool m_announced;

	void Awake()
	{
		// Track adds the transition kit to this list, so each instance needs its own.
		kits = new List<TrackKit>(kits);

		// The kits are stretched along the track to end when the song reaches its final bar, where
		// the transition begins. Example: 400 units of kits, a 24 s song at 120 bpm and speed 20 give
		// 22 s * 20 = 440 units, a z scale of 1.1.
		float length = 0f;
		for (int i = 0; i < kits.Count; i++)
		{
			length += Mathf.Abs(kits[i].endTransform.localPosition.z);
		}
		if (length > 0f && chunkAudio != null)
		{
			kitScale.z = (float)(GetAudioLengthWithoutFinalBar() * playerSpeed) / length;
		}
	}

	void Update()
	{
		// Track counts the chunk into SaveGame's chunks-this-run as it marks it entered.
		if (entered && !m_announced)
		{
			m_announced = true;
			Debug.Log(string.Format("Track: chunk {0}: {1} - {2} ({3}, {4}), speed {5}", SaveGame.GetChunksThisRun() + 1,
				chunkAudio.artist, chunkAudio.title, difficulty, scenery, playerSpeed));
		}

		// The sky changes when the runner reaches this chunk, not when it is loaded ahead.
		if (m_skyFadeTime >= 0f && entered)
		{
			MonoSingleton<Track>.inst.m_CustomSkyScript.SetScenery(scenery, m_skyFadeTime);
			m_skyFadeTime = -1f;
		}
	}

	/// <summary>
	/// A kit prefab with a pool comes from it; one without is made under this chunk (so its objects
	/// find the chunk while they wake) and gets a pool of its own, which destroys it when handed back.
	/// </summary>
	public TrackKit LoadKit(int index)
	{
		TrackKit prefab = kits[index];
		TrackKit kit;
		if (prefab.pool != null)
		{
			kit = prefab.pool.Instantiate(prefab) as TrackKit;
			kit.transform.parent = transform;
		}
		else
		{
			kit = Instantiate(prefab, transform, Space.Self) as TrackKit;
			kit.pool = new Pool();
		}
		// Track marks the last kit; a pooled kit may have been that last time.
		kit.isTransitionKit = false;
		return kit;
	}

	/// <summary>
	/// Length of the kits before the transition kit, at kitScale.
	/// </summary>
	public float GetLength()
	{
		float length = 0f;
		for (int i = 0; i < kits.Count - 1; i++)
		{
			length += Mathf.Abs(kits[i].endTransform.localPosition.z) * kitScale.z;
		}
		return length;
	}

	/// <summary>
	/// The song without its final bar, where the transition takes over. Example: a 60 s song at
	/// 120 bpm gives 58 s.
	/// </summary>
	public double GetAudioLengthWithoutFinalBar()
	{
		return chunkAudio.length - Sequencer.BeatsPerBar * 60.0 / chunkAudio.bpm;
	}

	public void EnsureChunkAudioIsLoaded()
	{
		chunkAudio.EnsureLoaded();
	}

	public void SetSkyInstantly()
	{
		MonoSingleton<Track>.inst.m_CustomSkyScript.SetScenery(scenery, 0f);
	}

	public void CrossFadeSkybox(TrackChunk fromChunk, float fadeTime)
	{
		if (fromChunk == null || fromChunk.scenery != scenery)
		{
			m_skyFadeTime = fadeTime;
		}
	}
}
