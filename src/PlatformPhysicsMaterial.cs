/// <summary>
/// Surface of a platform triangle, stored as one byte per triangle.
/// </summary>
public enum PlatformPhysicsMaterial
{
	Runnable,
	Death,
	Bounce1,
	Bounce2,
}
