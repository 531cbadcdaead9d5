/// <summary>
/// Lanes ordered left to right, so ++ and -- step between FarLeft, Left, Center, Right and
/// FarRight. The Mid lanes lie half a lane off the centre and come after them.
/// </summary>
public enum TrackLane
{
	FarLeft,
	Left,
	Center,
	Right,
	FarRight,
	MidLeft,
	MidLeftAlt,
	MidRight,
	MidRightAlt,
}
