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
	/// Starts true, so values loaded from the inspector reach every AudioObject passed to
	/// UpdateAudioObject, as later changes do.
	/// </summary>
	private bool m_dirty = true;

	public bool UpdateAudioObject(AudioObject audioObject)
	{
		if (!m_dirty) return false;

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
