/*
 * Counts the values that Enum.GetValues returns for an enum type.
 */
using System;

public static class EnumUtils
{
	public static int GetCount(Type enumType)
	{
		return Enum.GetValues(enumType).Length;
	}
}
