/*
 * Makes an object grow into view when the player comes near. On Start, an object already in range
 * is left as it is. Any other object saves its scale, shrinks by initialRelativeScale, is
 * deactivated and registers with SpawnAnimationManager, which scales it back up later. OnDestroy
 * deregisters it and restores the saved scale.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpawnAnimation : MonoBehaviour
{
    /// <summary>
    /// Multiplied per axis with the saved scale; the default flattens Y to zero.
    /// </summary>
    public Vector3 initialRelativeScale = new Vector3(1.0f, 0.0f, 1.0f);

    /// <summary>
    /// Index into Track.spawnAnimationDistances that selects this object's trigger range.
    /// </summary>
    public int spawnDistanceIndex;
    private Vector3 m_targetScale;
    private bool m_registered;

    public Vector3 targetScale { get { return m_targetScale; } }

	private void Start () 
    {
        m_registered = false;

        if (ShouldTrigger())
        {
            return;
        }

        m_registered = true;

        m_targetScale = transform.localScale;
        transform.localScale = Vector3.Scale(m_targetScale, initialRelativeScale);

        gameObject.SetActive(false);

        SpawnAnimationManager.inst.RegisterAnimation(this);
    }

    private void OnDestroy()
    {
        if (!m_registered)
        {
            return;
        }

        if (SpawnAnimationManager.HasInstance())
        {
            SpawnAnimationManager.inst.DeregisterAnimation(this);
        }
        transform.localScale = m_targetScale;
    }

    public bool ShouldTrigger()
    {
        Track track = Track.inst;
        return ShouldTrigger(Player.inst.GetLanePosition(), track.spawnAnimationDistances);
    }

    public bool ShouldTrigger(Vector3 playerPosition, List<float> distances)
    {
        Vector3 diff = transform.position - playerPosition;
        float distance = distances[spawnDistanceIndex];
        // The squared distance to the player's lane position is compared with the list entry as it
        // stands.
        return diff.sqrMagnitude < distance;
    }
}
