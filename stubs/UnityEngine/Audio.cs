// Stand-in for the Unity engine's audio types: sources keep their state and play time on the simulated DSP clock, nothing is heard (not the real engine).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		int m_samples;
		int m_frequency = 44100;

		AudioClip() { }

		// A clip of lengthSamples samples at frequency Hz: length = lengthSamples / frequency seconds.
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip.m_samples = lengthSamples;
			clip.m_frequency = frequency;
			return clip;
		}

		public float length { get { return m_frequency > 0 ? (float)m_samples / m_frequency : 0f; } }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public static class AudioSettings
	{
		internal static double s_dspTime;

		/// <summary>
		/// Moves only when EngineHost.Step adds a frame's time, unlike Unity, whose dspTime follows
		/// the audio hardware clock.
		/// </summary>
		public static double dspTime { get { return s_dspTime; } }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool bypassListenerEffects;

		float m_time;
		bool m_playing;
		bool m_paused;
		double m_startDsp = -1;
		float m_oneShotRemaining;

		public bool isPlaying { get { return (m_playing && !m_paused) || m_oneShotRemaining > 0f; } }

		public void Play()
		{
			if (!m_paused)
			{
				m_time = 0f;
			}
			m_playing = true;
			m_paused = false;
			m_startDsp = -1;
		}

		public void PlayScheduled(double time)
		{
			Play();
			m_startDsp = time;
		}

		public void Stop()
		{
			m_playing = false;
			m_paused = false;
			m_time = 0f;
			m_startDsp = -1;
		}

		public void Pause()
		{
			if (m_playing)
			{
				m_paused = true;
			}
		}

		public void PlayOneShot(AudioClip clip)
		{
			if (clip != null)
			{
				m_oneShotRemaining = Mathf.Max(m_oneShotRemaining, clip.length);
			}
		}

		// One frame of the DSP clock.
		internal void Advance(float dt)
		{
			if (AudioListener.pause)
			{
				return;
			}
			m_oneShotRemaining = Mathf.Max(0f, m_oneShotRemaining - dt);
			if (!m_playing || m_paused)
			{
				return;
			}
			double now = AudioSettings.dspTime;
			if (m_startDsp >= 0)
			{
				if (now < m_startDsp)
				{
					return;
				}
				dt = (float)(now - m_startDsp);
				m_startDsp = -1;
			}
			m_time += dt;
			float length = clip != null ? clip.length : 0f;
			if (m_time >= length)
			{
				if (loop && length > 0f)
				{
					m_time %= length;
				}
				else
				{
					Stop();
				}
			}
		}
	}
}
