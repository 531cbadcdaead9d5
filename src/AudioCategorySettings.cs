using UnityEngine;

[System.Serializable]
public class AudioCategorySettings
{
	[SerializeField]
	private AudioObject m_audioObjectPrefab;

	[SerializeField, Range(0f, 1f)]
	private float m_volume = 1f;

	[SerializeField]
	private bool m_bypassListenerEffects = true;

	/// <summary>
	/// Starts false, so values loaded from the inspector are not applied by UpdateAudioObject until
	/// a setter changes one.
	/// </summary>
	private bool m_dirty;

	public bool UpdateAudioObject(AudioObject audioObject)
	{
		if (!m_dirty) return false;
		// Clearing here means only the first AudioObject passed in after a change receives it.
		m_dirty = false;

		audioObject.ApplyCategorySettings(this);
		return true;
	}

	public bool bypassListenerEffects
	{
		get { return m_bypassListenerEffects; }
		set
		{
			if (m_bypassListenerEffects != value) m_dirty = true;
			m_bypassListenerEffects = value;
		}
	}

	public AudioObject audioObjectPrefab
	{
		get { return m_audioObjectPrefab; }
	}

	public float volume
	{
		get { return m_volume; }
		set
		{
			if (m_volume != value) m_dirty = true;
			m_volume = value;
		}
	}
}
