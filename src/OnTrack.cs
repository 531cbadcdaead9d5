/*
 * Places one track object by creating an instance of its OnTrackPrefab, from the prefab's pool
 * when it has one. It also tells the instance's scripts about the object and tracks when the
 * object is due to be removed. Init must run before Deinit or IsVisible.
 */
using UnityEngine;

public class OnTrack : MonoBehaviour
{
    [SerializeField]
    [HideInInspector]
    public int index;

    [HideInInspector]
    public OnTrackType type = OnTrackType.None;  

    /// <summary>
    /// Zero means no removal is scheduled; otherwise it is the Time.time at which destroy becomes
    /// true.
    /// </summary>
    float m_destroyTime;

    [SerializeField] protected OnTrackPrefab m_prefab;
    protected Pool m_pool;
    OnTrackPrefab m_prefabInst;
    protected TrackChunk m_chunk;

    public OnTrackPrefab prefab
    {
        get { return m_prefab; }
    }

    public Pool pool
    {
        get { return m_pool; }
    }

    public OnTrackPrefab prefabInst
    {
        get { return m_prefabInst; }
    }

    public TrackChunk chunk
    {
        get { return m_chunk; }
    }

    public TrackKit kit
    {
        get; private set;
    }

    public bool destroy
    {
        get { return m_destroyTime > 0 && Time.time >= m_destroyTime; }
        // The assigned value is ignored: any assignment stamps the current time, so destroy reads
        // true from then on.
        set { m_destroyTime = Time.time; }
    }

    public void DestroyDelayed(float delay)
    {
        m_destroyTime = Time.time + delay;
    }

    public virtual void Init(TrackChunk chunk)
    {
        if(m_prefab == null)
        {
            // Used as the fallback visual when no prefab was assigned.
            m_prefab = Resources.Load("Prefabs/PinkOnTrack", typeof(OnTrackPrefab)) as OnTrackPrefab;
        }

        m_chunk = chunk;

        m_pool = m_prefab.pool;
        if(m_pool != null)
        {
            m_prefabInst = m_pool.Instantiate(m_prefab) as OnTrackPrefab;

            var prefabTransform = m_prefab.transform;
            var prefabInstTransform = m_prefabInst.transform;
            var pos = prefabTransform.localPosition;
            var rot = prefabTransform.localRotation;
            var scale = prefabTransform.localScale;

            // The prefab's local transform is copied after parenting, so a pooled instance returns
            // to the authored pose whatever state it was last used in.
            prefabInstTransform.parent = transform;
            prefabInstTransform.localPosition = pos;
            prefabInstTransform.localRotation = rot;
            prefabInstTransform.localScale = scale;

            // OnTrackScript components on the instance receive this OnTrack and reset their own
            // transforms from the source prefab.
            m_prefabInst.gameObject.BroadcastMessage("OnInstantiate", this, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // Without a pool the copy keeps its world pose under this transform and gets no
            // OnInstantiate broadcast.
            m_prefabInst = Instantiate(m_prefab, transform, true) as OnTrackPrefab;
        }
    }

    /// <summary>
    /// Returns the instance to the same pool it came from, or destroys it when there is no pool.
    /// </summary>
    public virtual void Deinit()
    {
        if (m_pool != null)
        {
            m_pool.Destroy(m_prefabInst.gameObject);
        }
        else
        {
            Destroy(m_prefabInst.gameObject);
        }
    }

    public virtual bool IsVisible(float cameraZ)
    {
        return m_prefabInst.IsVisible(cameraZ);
    }
}
