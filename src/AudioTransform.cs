using UnityEngine;

/// <summary>
/// Pulses its transform's scale on the beat: beatScale on each beat, easing back to the original
/// scale over the beat. Registered with the AudioEventController, which calls BeatUpdate each frame.
/// </summary>
public class AudioTransform : MonoBehaviour
{
	public Vector3 beatScale = new Vector3(1.2f, 1.2f, 1.2f);

	Vector3 m_baseScale;

	void Start()
	{
		m_baseScale = transform.localScale;
		if (AudioEventController.HasInstance())
		{
			AudioEventController.inst.RegisterEventScript(this);
		}
	}

	void OnDestroy()
	{
		if (AudioEventController.HasInstance())
		{
			AudioEventController.inst.UnregisterEventScript(this);
		}
	}

	public void BeatUpdate(float pingPong, bool isInPingPong, int beatInBar)
	{
		transform.localScale = Vector3.Lerp(Vector3.Scale(m_baseScale, beatScale), m_baseScale, pingPong);
	}
}
