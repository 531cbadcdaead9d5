using UnityEngine;
using System.Collections;

/// <summary>
/// Stores the authored bounds of a track prefab and caches, on Start, the z offset from the pivot
/// to the lowest world z of the bounds corners. IsVisible compares a camera z with that point and
/// needs Start to have run.
/// </summary>
public class OnTrackPrefab : Poolable
{
    [SerializeField]
    [HideInInspector]
    private Bounds m_bounds;
    public Bounds bounds { get { return m_bounds; } }
    private Transform m_transform;
    private float m_visibilityCheckZDiff;

    private void Start()
    {
        m_transform = transform;

        Vector3 p0 = m_transform.TransformPoint(m_bounds.min);
        Vector3 p1 = m_transform.TransformPoint(m_bounds.max);

        float MinZ = Mathf.Min(p0.z, p1.z);
        // Example: pivot at z 100 and bounds reaching world z 95 give an offset of -5; a camera at
        // z 96 is then past 95, so the object counts as visible.
        m_visibilityCheckZDiff = MinZ - m_transform.position.z;
    }

    public bool IsVisible(float cameraZ)
    {
        float worldZ = m_transform.position.z + m_visibilityCheckZDiff;

        return cameraZ > worldZ;
    }
}

/// <summary>
/// Orders prefabs by name using string.CompareTo.
/// </summary>
public class OnTrackPrefabNameComparer : System.Collections.Generic.IComparer<OnTrackPrefab>
{
    public int Compare(OnTrackPrefab p0, OnTrackPrefab p1) {
        return p0.name.CompareTo(p1.name);
    } 
}
