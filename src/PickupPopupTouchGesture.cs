/*
 * Invisible track trigger that, once touched, disables its collider and asks the tutorial gesture
 * controller to show the swipe or tap in m_GestureType.
 */
using UnityEngine;

public class PickupPopupTouchGesture : OnTrackScript
{
	public enum GestureTypes
	{
		Up,
		Down,
		Left,
		Right,
		Tap
	}
	
	public GestureTypes m_GestureType;
	
	public override OnTrackType GetOnTrackType() { return OnTrackType.InGamePopupTouchGesture; }
	
	void Awake()
	{
		this.renderer.enabled = false;
	}
	
	void OnTriggerEnter(Collider other)
	{
		this.collider.enabled = false;
		
		TutorialGestureController.Instance.ShowTouchGesture(m_GestureType);
	}
}
