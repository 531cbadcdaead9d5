using UnityEngine;

/// <summary>
/// Exposes the bundle version string as a read-only static field.
/// </summary>
public static class CurrentBundleVersion
{
	public static readonly string version = "2.0.2";
}
