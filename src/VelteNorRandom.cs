/// <summary>
/// The game's own random numbers, on one System.Random, with the ranges of UnityEngine.Random.
/// </summary>
public static class VelteNorRandom
{
	private static System.Random m_random = new System.Random();

	/// <summary>
	/// Between 0 and 1, both included.
	/// </summary>
	public static float value
	{
		get { return (float)(m_random.Next(int.MaxValue) / (double)(int.MaxValue - 1)); }
	}

	/// <summary>
	/// From min included to max excluded; min when max is not above it.
	/// </summary>
	public static int Range(int min, int max)
	{
		return (max > min) ? m_random.Next(min, max) : min;
	}

	/// <summary>
	/// From min to max, both included.
	/// </summary>
	public static float Range(float min, float max)
	{
		return min + (max - min) * value;
	}
}
