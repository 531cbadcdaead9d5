using UnityEngine;

/// <summary>
/// Schedules the musical bridge between two songs on the track's song clock (Game.GameplayDspTime):
/// intro/outro phrases a number of bars long, and a two-phase crossfade (phase 1 at the old tempo,
/// phase 2 ramping linearly to the new one). Every Play method returns the time at which its part
/// ends.
/// </summary>
public class Sequencer : MonoBehaviour
{
	public const int BeatsPerBar = 4;

	public int transitionPhase1Bars = 1;
	public int transitionPhase2Bars = 1;

	public AudioClip introClip;
	public AudioClip outroClip;
	public AudioClip transitionClip;

	AudioSource m_introSource;
	AudioSource m_outroSource;
	AudioSource m_transitionSource;
	AudioSource m_echoSource;

	void Awake()
	{
		m_introSource = gameObject.AddComponent<AudioSource>();
		m_outroSource = gameObject.AddComponent<AudioSource>();
		m_transitionSource = gameObject.AddComponent<AudioSource>();
		m_echoSource = gameObject.AddComponent<AudioSource>();
	}

	/// <summary>
	/// Length of whole bars at a tempo. Example: 2 bars at 120 bpm are 8 beats of 0.5 s, 4 s.
	/// </summary>
	public float CalculateTime(int bars, float bpm)
	{
		return bars * BeatsPerBar * 60f / bpm;
	}

	public float CalculateTransitionPhase1Time(float fromBpm)
	{
		return CalculateTime(transitionPhase1Bars, fromBpm);
	}

	/// <summary>
	/// With the tempo moving linearly from one bpm to the other, the bars take as long as at the
	/// mean tempo. Example: 1 bar from 100 to 140 bpm plays at 120 on average, 2 s.
	/// </summary>
	public float CalculateTransitionPhase2Time(float fromBpm, float toBpm)
	{
		return CalculateTime(transitionPhase2Bars, (fromBpm + toBpm) * 0.5f);
	}

	/// <summary>
	/// intro true schedules the phrase leading into the transition, false the one after it.
	/// </summary>
	public double PlaySequence(double startTime, int bars, float bpm, bool intro)
	{
		Schedule(intro ? m_introSource : m_outroSource, intro ? introClip : outroClip, startTime);
		return startTime + CalculateTime(bars, bpm);
	}

	public double PlaySequenceTransition(double startTime, float fromBpm, float toBpm, AudioClip echoClip)
	{
		Schedule(m_transitionSource, transitionClip, startTime);
		Schedule(m_echoSource, echoClip, startTime);
		return startTime + CalculateTransitionPhase1Time(fromBpm) + CalculateTransitionPhase2Time(fromBpm, toBpm);
	}

	void Schedule(AudioSource source, AudioClip clip, double startTime)
	{
		if (clip == null)
		{
			return;
		}

		source.clip = clip;
		MonoSingleton<AudioManager>.inst.PlayScheduled(source, startTime);
	}
}
