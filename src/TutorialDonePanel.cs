using System.Collections;
using UnityEngine;

/// <summary>
/// The panel that closes the tutorial: it appears once the fade has finished.
/// </summary>
public class TutorialDonePanel : MonoBehaviour
{
	public static TutorialDonePanel Instance { get; private set; }

	public GameObject panel;

	private void Awake()
	{
		Instance = this;
		NGUITools.SetActive(panel, false);
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	public void DelayShow(float delay)
	{
		StartCoroutine(ShowAfter(delay));
	}

	/// <summary>
	/// Waits in real time, since the run may have stopped game time by then.
	/// </summary>
	private IEnumerator ShowAfter(float delay)
	{
		float showTime = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < showTime)
		{
			yield return null;
		}
		NGUITools.SetActive(panel, true);
		Debug.Log("Tutorial done panel shown");
	}
}
