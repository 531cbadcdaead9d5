/*
 * Shows the same one-time popup as its base, but only while goal 0 has fewer than three stars.
 */
using UnityEngine;

public class PickupPopupTextTutorialRoadieBoxReward : PickupPopupText
{	
	void OnTriggerEnter(Collider other)
	{
		this.collider.enabled = false;

		if (SaveGame.GetGoalStars(0) < 3) {
			InGamePopupText.Instance.PopupText(Localization.Get(m_TextString), m_OnScreenDuration);
		}
	}
}
