/// <summary>
/// Layer numbers of the game's objects.
/// </summary>
public enum Layer
{
	Player = 8,
}
