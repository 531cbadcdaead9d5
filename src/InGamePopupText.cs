using UnityEngine;

/// <summary>
/// The in-run text popup (tutorial hints): shows a text on its label for a given time.
/// </summary>
public class InGamePopupText : MonoBehaviour
{
	public static InGamePopupText Instance { get; private set; }

	public UILabel label;

	private float m_hideTime = -1f;

	private void Awake()
	{
		Instance = this;
		NGUITools.SetActive(label.gameObject, false);
	}

	private void OnDestroy()
	{
		if (Instance == this)
		{
			Instance = null;
		}
	}

	/// <summary>
	/// A new text replaces the one showing and restarts the time.
	/// </summary>
	public void PopupText(string text, float duration)
	{
		label.text = text;
		NGUITools.SetActive(label.gameObject, true);
		m_hideTime = Time.time + duration;
		Debug.Log("Popup text: " + text + " (" + duration + " s)");
	}

	private void Update()
	{
		if (m_hideTime >= 0f && Time.time >= m_hideTime)
		{
			m_hideTime = -1f;
			NGUITools.SetActive(label.gameObject, false);
		}
	}
}
