using UnityEngine;

/// <summary>
/// Exposes the data version string as a read-only static field.
/// </summary>
public static class CurrentDataVersion
{
    public static readonly string dataVersion = "4";
}
