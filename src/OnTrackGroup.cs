/*
 * Adjusts the OnTrack children of a group once, on Awake. When arc is set it lifts each child onto
 * a jump curve, measured from the first child or from an assigned jump trigger. When rotateYDelta
 * is nonzero it gives each child a Y rotation that starts at a random angle and steps by that
 * delta. Children are first sorted by world z, largest first, so the first entry is the one the
 * player reaches first.
 */
using UnityEngine;

public class OnTrackGroup : MonoBehaviour
{
    public bool arc;
    public float rotateYDelta;
    public OnTrack jumpTrigger;

    /// <summary>
    /// Returns 1 when a is at smaller z, so Array.Sort puts larger z first.
    /// </summary>
    static int CompareOnTrack(OnTrack a, OnTrack b)
    {
        if(a.transform.position.z < b.transform.position.z)
        {
            return 1;
        }
        else if (a.transform.position.z > b.transform.position.z)
        {
            return -1;
        }

        return 0;
    }

    void Awake()
    {
        bool rotate = rotateYDelta != 0.0f;
        bool doesNothing = !(rotate || arc);

        if (doesNothing)
        {
            return;
        }

        var chunk = GetComponentInAscendants<TrackChunk>();

        var player = Player.inst;

        OnTrack[] onTracks = GetComponentsInChildren<OnTrack>(includeInactive: true);
        if (onTracks.Length == 0)
        {
            return;
        }

        System.Array.Sort(onTracks, CompareOnTrack);

        JumpTrigger groupedJumpTrigger = null;

        if (jumpTrigger != null)
        {
            if (arc)
            {
                // The jump trigger's own jumpTime and jumpHeight are used only when arc is set and
                // its prefab carries a JumpTrigger; otherwise the player's values are used.
                groupedJumpTrigger = jumpTrigger.prefab.GetComponentInDescendants<JumpTrigger>();
                if (groupedJumpTrigger == null)
                {
                    name = "MissingJumpTrigger";
                    Debug.LogWarning("Jump Trigger object assigned doesn't have Jump Trigger script attached. Check for game object named " + name + ".");
                }
            }
            else
            {
                Debug.LogWarning("Jump Trigger is specified without Arc being checked. Ignoring Jump Trigger.");
            }
        }


        float jumpTime;
        float jumpHeight;

        if (groupedJumpTrigger != null)
        {
            jumpTime = groupedJumpTrigger.jumpTime;
            jumpHeight = groupedJumpTrigger.jumpHeight;
        }
        else
        {
            jumpTime = player.jumpTime;
            jumpHeight = player.jumpHeight;
        }

        if (arc)
        {
            // Ground covered during one full jump. Example: speed 10 and jumpTime 1 give 10, so a
            // child 5 units past the first point gets time 0.5.
            float jumpDistance = chunk.playerSpeed * jumpTime;

            var firstPosition = groupedJumpTrigger != null ? jumpTrigger.transform.position : onTracks[0].transform.position;

            for (int i = 0; i < onTracks.Length; i++)
            {
                var onTrack = onTracks[i];
                var position = onTrack.transform.position;
                float distanceZ = firstPosition.z - position.z;
                float time = distanceZ / jumpDistance;

                float jumpY = player.GetJumpHeight(time, jumpHeight, jumpHeight);

                // Height is relative to the first point's Y, so a child's authored Y is replaced.
                position.y = firstPosition.y + jumpY;
                onTrack.transform.position = position;
            }
        }

        if (rotate)
        {
            // Random start angle; each later child in sorted order adds rotateYDelta. Example:
            // start 30 and delta 15 give 30, 45, 60.
            float degree = VelteNorRandom.Range(0.0f, 360.0f);

            for (int i = 0; i < onTracks.Length; i++)
            {
                var onTrack = onTracks[i];

                onTrack.transform.localRotation = Quaternion.AngleAxis(degree, Vector3.up);

                degree += rotateYDelta;
            }
        }        
    }
}
