using System;

public static class EnumUtils
{
	/// <summary>
	/// The number of values an enum declares.
	/// </summary>
	public static int GetCount(Type enumType)
	{
		return Enum.GetValues(enumType).Length;
	}
}
