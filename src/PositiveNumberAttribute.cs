using System;

/// <summary>
/// Marks a serialized number that must not be negative.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class PositiveNumberAttribute : Attribute
{
}
