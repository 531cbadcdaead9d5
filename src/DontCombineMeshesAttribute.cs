using System;

/// <summary>
/// Marks a component whose meshes must stay separate objects (they are changed at run time), so
/// mesh combining leaves them out.
/// </summary>
[AttributeUsage(AttributeTargets.Class)]
public class DontCombineMeshesAttribute : Attribute
{
}
