/// <summary>
/// Animator parameters of the runner. Each name is hashed with Animator.StringToHash, so it must
/// equal the Animator parameter's name; the value indexes the hash array.
/// </summary>
public enum AnimatorParam
{
	Grounded,
	Jump,
	Slide,
	SwipeLeft,
	SwipeRight,
	Stumble,
	Kill,
	KillType,
	Revive,
	StartIdle,
	StopIdle,
	DanceRunStart,
	DanceRunStop,
}
