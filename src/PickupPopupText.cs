/*
 * Invisible track trigger that, once touched, shows the localized m_TextString for
 * m_OnScreenDuration seconds.
 */
using UnityEngine;

public class PickupPopupText : OnTrackScript
{
	public string m_TextString = "Replace this with your popup text";
	public float m_OnScreenDuration = 10f;
	
	public override OnTrackType GetOnTrackType() { return OnTrackType.InGamePopupText; }
	
	void Awake()
	{
		this.renderer.enabled = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		this.collider.enabled = false;

		InGamePopupText.Instance.PopupText(Localization.Get(m_TextString), m_OnScreenDuration);
	}
}
