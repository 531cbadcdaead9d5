using System;

public static class Utils
{
	/// <summary>
	/// Fails loudly: a false condition throws, so a broken invariant stops the caller at once.
	/// </summary>
	public static void Assert(bool condition)
	{
		if (!condition)
		{
			throw new InvalidOperationException("Assertion failed");
		}
	}
}
