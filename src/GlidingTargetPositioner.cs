/*
 * Keeps a gliding target hidden until the run starts, then moves its OnTrack ancestor vertically
 * so that it sits on the path of a player gliding down from a reference point, and shows it again.
 * Awake finds the OnTrackPrefab root and hides its renderers. The first LateUpdate after
 * Player.inst.started does the alignment once. In a Headstart chunk the reference is the player;
 * otherwise it is a GliderPickup between this target and the player, or else the last target that
 * was aligned. The static s_last carries that fallback from one instance to the next.
 */
using UnityEngine;

public class GlidingTargetPositioner : MonoBehaviour
{
    /// <summary>
    /// Nearest ancestor holding an OnTrackPrefab; every renderer under it is hidden or shown
    /// together.
    /// </summary>
    Transform m_rootTransform;
    /// <summary>
    /// Nearest ancestor holding an OnTrack; this transform's Y is the one that gets moved.
    /// </summary>
    Transform m_locatorTransform;
    bool m_processed;
    /// <summary>
    /// Shared by all instances: the most recently aligned target, used when a chunk has no usable
    /// glider pickup.
    /// </summary>
    static GlidingTargetPositioner s_last;

    void Awake()
    {
        m_processed = false;

        m_rootTransform = FindRoot(transform);

        // Hidden until aligned, so the target is never drawn at its authored height.
        ShowObject(false);
    }

    void LateUpdate()
    {
        if (m_processed)
        {
            return;
        }

        if (!Player.inst.started)
        {
            return;
        }

        // Set before the locator lookup, so a missing locator is not retried and the target stays
        // hidden.
        m_processed = true;

        m_locatorTransform = FindLocator(transform);
        if (null == m_locatorTransform)
        {
            return;
        }

        bool aligned = false;

        if (Track.inst.currentChunk.difficulty == TrackChunkDifficulty.Headstart)
        {
            aligned = AlignInHeadstart();
        } else {
            aligned = AlignInNormalGame();
        }

        if(aligned)
        {
            s_last = this;
        }

        ShowObject(true);
    }

    /// <summary>
    /// The player glides from its current position toward this target; the drop is fallRate
    /// multiplied by the travel time. Example: player at y 20, 30 units ahead in z, speed 15,
    /// fallRate 4 gives time 2 and targetY 12, plus glideHeightOffset.
    /// </summary>
    bool AlignInHeadstart()
    {
        float fallRate = Game.inst.headstartPlayerFallRate;

        float playerZ = Player.inst.position.z;
        float playerY = Player.inst.position.y;

        float distanceZ = playerZ - transform.position.z;
        float timeZ = distanceZ / Track.inst.playerSpeed;

        float targetY = playerY - fallRate * timeZ;
        m_locatorTransform.position = m_locatorTransform.position.SetY(targetY + Player.inst.glideHeightOffset);

        return true;
    }

    /// <summary>
    /// Uses the player's glide fall rate and the first matching glider pickup as the start of the
    /// glide, or falls back to s_last. It returns false only when neither is available, so s_last
    /// is not changed.
    /// </summary>
    bool AlignInNormalGame()
    {
        float fallRate = Player.inst.glideFallRate;

        // 1. find the first gliding pickup after the player
        float playerZ = Player.inst.position.z;
        GliderPickup firstGlidingPickup = null;

        foreach(var gp in Track.inst.currentChunk.GetComponentsInDescendants<GliderPickup>())
        {
            Transform locatorTransform = FindLocator(gp.transform);
            // Skips pickups at or ahead of the player; the player moves toward smaller z.
            if(locatorTransform.position.z >= playerZ)
            {
                continue;
            }
            // Skips pickups at or behind this target, leaving only pickups between the two.
            if(locatorTransform.position.z <= transform.position.z)
            {
                continue;
            }

            firstGlidingPickup = gp;
            break;
        }

        if (null != firstGlidingPickup)
        {
            float pickupZ = firstGlidingPickup.transform.position.z;
            float pickupY = firstGlidingPickup.transform.position.y;

            float distanceZ = pickupZ - transform.position.z;

            float timeZ = distanceZ / Track.inst.playerSpeed;

            // Height reached after gliding from the pickup to here. Example: pickup at y 10, 20
            // units away, speed 10, fallRate 2 gives time 2 and targetY 6.
            float targetY = pickupY - fallRate * timeZ;
            m_locatorTransform.position = m_locatorTransform.position.SetY(targetY);

            return true;
        }

        // 2. use the last gliging pickup if the current chunk doesn't have any glider
        if(null != s_last && s_last.transform.position.z < Track.inst.currentKit.transform.position.z)
        {
            // Reached only when the last aligned target lies before the start of the current kit
            // in z. Its locator, not its own transform, supplies the start height.
            Transform lastGliderLocatorTransform = FindLocator(s_last.transform);

            float pickupZ = lastGliderLocatorTransform.position.z;
            float pickupY = lastGliderLocatorTransform.position.y;

            float distanceZ = pickupZ - transform.position.z;
            float timeZ = distanceZ / Track.inst.playerSpeed;

            float targetY = pickupY - fallRate * timeZ;
            m_locatorTransform.position = m_locatorTransform.position.SetY(targetY);

            return true;
        }

        Debug.LogError("ERROR: gliding target cannot to aligned because glider pickup cannot be found, and last gliding target isn't valid!");
        return false;
    }

    /// <summary>
    /// Walks up from the parent, not from this transform, and returns null with an error when no
    /// ancestor has an OnTrackPrefab.
    /// </summary>
    Transform FindRoot(Transform trans)
    {
        Transform t = trans.parent;

        while(t != null)
        {
            if(t.GetComponent<OnTrackPrefab>() != null)
            {
                return t;
            }

            t = t.parent;
        }

        Debug.LogError("can't find root (OnTrackPrefab)");
        return null;
    }

    /// <summary>
    /// Same walk as FindRoot, but stops at the first ancestor with an OnTrack component.
    /// </summary>
    Transform FindLocator(Transform trans)
    {
        Transform t = trans.parent;

        while (t != null)
        {
            if (t.GetComponent<OnTrack>() != null)
            {
                return t;
            }

            t = t.parent;
        }

        Debug.LogError("can't find locator (OnTrack)");
        return null;
    }

    /// <summary>
    /// With no root found this does nothing, so the object is neither hidden nor shown.
    /// </summary>
    void ShowObject(bool show)
    {
        if(m_rootTransform == null)
        {
            return;
        }

        // Inactive children are included, so renderers under disabled objects take the same state.
        Renderer[] renderers = m_rootTransform.GetComponentsInChildren<Renderer>(includeInactive: true);
        foreach (var r in renderers)
        {
            r.enabled = show;
        }
    }
}
