using UnityEngine;

/// <summary>
/// Plays the front end's songs one after another; the beat events follow the current one.
/// </summary>
public class FrontendMusicManager : MonoBehaviour
{
	public TrackChunkAudio[] m_songs = new TrackChunkAudio[0];

	public float m_audioEventTimeOffset;

	[HideInInspector]
	public TrackChunkAudio m_currentAudio;

	int m_songIndex = -1;
	double m_songEndTime;

	void Update()
	{
		double dspTime = AudioSettings.dspTime;
		if (m_currentAudio == null || dspTime >= m_songEndTime)
		{
			m_songIndex = (m_songIndex + 1) % m_songs.Length;
			m_currentAudio = m_songs[m_songIndex];
			m_currentAudio.PlayAudio(dspTime);
			m_songEndTime = dspTime + m_currentAudio.length;
		}
	}
}
