using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The song-info banner: shows an artist/title pair (and album art) on its labels. Queued messages
/// pop up one at a time, each when its delay in gameplay time has passed, for displayTime seconds.
/// </summary>
public class ChyronController : MonoBehaviour
{
	public class ChyronInfo
	{
		public string artist;
		public string title;
		public Texture albumArt;
		/// <summary>
		/// Seconds of gameplay time after being queued before the message may show.
		/// </summary>
		public float delay;

		public ChyronInfo(string artist, string title, Texture albumArt) : this(artist, title, albumArt, 0f)
		{
		}

		public ChyronInfo(string artist, string title, Texture albumArt, float delay)
		{
			this.artist = artist;
			this.title = title;
			this.albumArt = albumArt;
			this.delay = delay;
		}
	}

	public UILabel artistLabel;
	public UILabel titleLabel;
	public UITexture albumArtTexture;
	public GameObject popupRoot;
	public float displayTime = 4f;

	private Queue<ChyronInfo> m_messages = new Queue<ChyronInfo>();
	private Queue<double> m_showTimes = new Queue<double>();
	private double m_hideTime = -1.0;

	private void Awake()
	{
		NGUITools.SetActive(popupRoot, false);
	}

	public void EnqueuePopupMessage(ChyronInfo info)
	{
		m_messages.Enqueue(info);
		m_showTimes.Enqueue(Now() + info.delay);
	}

	/// <summary>
	/// Fills the labels at once, without popping up (the pause and game-over screens show it).
	/// </summary>
	public void PopulateChyronNow(ChyronInfo info)
	{
		artistLabel.text = info.artist;
		titleLabel.text = info.title;
		albumArtTexture.mainTexture = info.albumArt;
	}

	private void Update()
	{
		double now = Now();
		if (m_hideTime >= 0.0 && now >= m_hideTime)
		{
			m_hideTime = -1.0;
			NGUITools.SetActive(popupRoot, false);
		}

		if (m_hideTime < 0.0 && m_messages.Count > 0 && now >= m_showTimes.Peek())
		{
			m_showTimes.Dequeue();
			ChyronInfo info = m_messages.Dequeue();
			PopulateChyronNow(info);
			NGUITools.SetActive(popupRoot, true);
			m_hideTime = now + displayTime;
			Debug.Log("Chyron: " + info.artist + " - " + info.title);
		}
	}

	/// <summary>
	/// The delays are measured on the song clock, so a paused game holds the queue.
	/// </summary>
	private double Now()
	{
		return MonoSingleton<Game>.inst.GameplayDspTime;
	}
}
