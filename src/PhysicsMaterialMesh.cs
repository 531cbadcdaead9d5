using UnityEngine;

/// <summary>
/// The collision mesh of a platform with one PlatformPhysicsMaterial byte per triangle.
/// </summary>
public class PhysicsMaterialMesh : MonoBehaviour
{
	public MeshCollider meshCollider;
	public byte[] materialIndices;
}
