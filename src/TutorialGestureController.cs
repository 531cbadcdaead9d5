using UnityEngine;

/// <summary>
/// Shows the tutorial's gesture hints: one object per PickupPopupTouchGesture.GestureTypes value
/// (Up, Down, Left, Right, Tap), each shown alone for showDuration seconds.
/// </summary>
public class TutorialGestureController : MonoBehaviour
{
	public static TutorialGestureController Instance { get; private set; }

	public GameObject[] gestureHints;
	public float showDuration = 2f;

	private float m_hideTime = -1f;

	private void Awake()
	{
		Instance = this;
		HideAll();
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void ShowTouchGesture(PickupPopupTouchGesture.GestureTypes gesture)
	{
		HideAll();
		NGUITools.SetActive(gestureHints[(int)gesture], true);
		m_hideTime = Time.time + showDuration;
		Debug.Log("Gesture hint: " + gesture);
	}

	private void Update()
	{
		if (m_hideTime >= 0f && Time.time >= m_hideTime)
		{
			m_hideTime = -1f;
			HideAll();
		}
	}

	private void HideAll()
	{
		foreach (GameObject hint in gestureHints)
		{
			NGUITools.SetActive(hint, false);
		}
	}
}
