/// <summary>
/// What an object on the track is. The spellings are the ones the scripts use.
/// </summary>
public enum OnTrackType
{
	None,
	Pickup,
	DiamondPickup,
	ThemedPickup_BF,
	MusicRingPickup,
	MultiplerDoublerPickup,
	RoadieBoxPickup,
	BeatSwipe,
	Blocker,
	Slide,
	Platform,
	Vehicle,
	Enemy,
	DisablePlayerInput,
	FadeOutAndQuit,
	InGamePopupText,
	InGamePopupTouchGesture,
}
