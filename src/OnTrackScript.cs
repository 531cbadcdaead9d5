using UnityEngine;

/// <summary>
/// Base for scripts on an OnTrackPrefab instance. When OnTrack.Init broadcasts OnInstantiate, each
/// script stores its OnTrack and copies its local transform from the matching node in the source
/// prefab.
/// </summary>
public abstract class OnTrackScript : MonoBehaviour
{
    protected OnTrack m_onTrack;
    private string m_path;

    public OnTrack onTrack { get { return m_onTrack; } }

    public abstract OnTrackType GetOnTrackType();

    /// <summary>
    /// Builds a slash-separated path from below root down to child, for example "a/b/c". It walks
    /// parents until it reaches root, so root must be an ancestor of child.
    /// </summary>
    private string GetRelativePath(Transform root, Transform child)
    {
        string path = string.Empty;
        Transform current = child;

        while(current != root)
        {
            if(path == string.Empty)
            {
                path = current.name;
            }
            else
            {
                path = current.name + "/" + path;
            }

            current = current.parent;
        }

        return path;
    }

    protected void OnInstantiate(MonoBehaviour parentBehaviour)
    {
        var onTrack = parentBehaviour as OnTrack;
        if (onTrack == null)
        {
            return;
        }

        m_onTrack = onTrack;

        var prefabTransform = m_onTrack.prefab.transform;
        var prefabInstTransform = m_onTrack.prefabInst.transform;

        // The path is cached, so a pooled instance that is set up again skips the walk.
        if (m_path == null)
        {
            m_path = GetRelativePath(prefabInstTransform, transform);
        }

        // Finds the node in the source prefab with the same path, so its authored local pose can
        // be copied.
        var prefabSubTransform = prefabTransform.Find(m_path);

        transform.localPosition = prefabSubTransform.localPosition;
        transform.localRotation = prefabSubTransform.localRotation;
        transform.localScale = prefabSubTransform.localScale;
    }
}
