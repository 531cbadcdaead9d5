/*
 * Platform collision handling driven by a per-triangle material table. On each contact with a
 * collider on the player layer, four rays are cast from around the player against this mesh
 * collider. The material of each triangle hit selects a bounce, a kill or nothing.
 */
using UnityEngine;

[DontCombineMeshesAttribute]
public class Platform : OnTrackScript
{
    const int PlayerColliderLayer = (int)Layer.Player;

    [SerializeField]
    [HideInInspector]
    private PhysicsMaterialMesh m_physicalsMaterialMesh;
    /// <summary>
    /// Holds the material of the most recent ray hit.
    /// </summary>
    public PlatformPhysicsMaterial physicsMaterial { get; private set; }

    public override OnTrackType GetOnTrackType()
    {
        return OnTrackType.Platform;
    }

    protected void OnCollisionStay(Collision collision)
    {
        // Forwarded so the checks run on every physics step while contact lasts, not only on first
        // touch.
        OnCollisionEnter(collision);
    }

    protected void OnCollisionEnter(Collision collision)
    {
        if (m_physicalsMaterialMesh == null)
        {
            return;
        }

        Player player = Player.inst;
        // Dead or boomboxing players are ignored.
        if (player.killed || player.IsBoomboxing())
        {
            return;
        }

        bool hasBounced = false;

        MeshCollider meshCollider = m_physicalsMaterialMesh.meshCollider;

        foreach (ContactPoint contact in collision.contacts)
        {
            Collider otherCollider = contact.otherCollider;
            int otherLayer = otherCollider.gameObject.layer;
            if (otherLayer != PlayerColliderLayer)
            {
                continue;
            }

            var playerCapsuleCollider = MonoSingleton<Player>.inst.GetCapsuleCollider();
            Ray[] rays = new Ray[4];
            
            // Ray origins sit at one and two times upDistance above the player, halved while
            // sliding so they stay inside the lower stance.
            float upDistance = (!player.IsSliding()) ? 1.0f : 0.5f;
            Vector3 playerPosition = player.transform.position;

            float diffRadiusMulti = 5.0f;
            float diffRadiusPlusPlayerRadiusMulti = 6.0f;
            // Two rays start 5 radii behind the player pointing forward, and two start 5 radii to
            // each side pointing inward. Each reaches 6 radii. Example: a radius of 0.5 puts the
            // origins 2.5 units out with a reach of 3.
            rays[0] = new Ray(playerPosition + Vector3.up * upDistance * 1.0f - player.transform.forward * playerCapsuleCollider.radius * diffRadiusMulti, player.transform.forward);
            rays[1] = new Ray(playerPosition + Vector3.up * upDistance * 2.0f - player.transform.forward * playerCapsuleCollider.radius * diffRadiusMulti, player.transform.forward);
            rays[2] = new Ray(playerPosition + Vector3.up * upDistance * 2.0f - player.transform.right * playerCapsuleCollider.radius * diffRadiusMulti, player.transform.right);
            rays[3] = new Ray(playerPosition + Vector3.up * upDistance * 2.0f + player.transform.right * playerCapsuleCollider.radius * diffRadiusMulti, -player.transform.right);

            for (int i = 0; i < rays.Length; ++i)
            {
                Ray ray = rays[i];
                RaycastHit hitInfo;
                if(meshCollider.Raycast(ray, out hitInfo, playerCapsuleCollider.radius * diffRadiusPlusPlayerRadiusMulti))
                {
                    physicsMaterial = PlatformPhysicsMaterial.Death;
                    if (m_physicalsMaterialMesh != null)
                    {
                        int triangleIndex = hitInfo.triangleIndex;
                        byte[] materialIndices = m_physicalsMaterialMesh.materialIndices;
                        // The hit triangle's index selects its byte in materialIndices, which is
                        // cast to PlatformPhysicsMaterial.
                        byte materialIndex = materialIndices[triangleIndex];
                        physicsMaterial = (PlatformPhysicsMaterial)materialIndex;
                    }

                    switch (physicsMaterial)
                    {
                        case PlatformPhysicsMaterial.Bounce1:
                        case PlatformPhysicsMaterial.Bounce2:
                            // hasBounced limits each call to one bounce; contact.normal.x chooses
                            // the side.
                            if (!hasBounced)                            
                            {
                                if (contact.normal.x < 0.0f)
                                {
                                    player.BounceLeft();
                                }
                                else
                                {
                                    player.BounceRight();
                                }
                                hasBounced = true;
                            }

                            continue;

                        case PlatformPhysicsMaterial.Death:
                            if (Vector3.Dot(hitInfo.normal, player.transform.forward) < 1.0f)
                            {
                                // The kill is flagged as a vehicle kill when this script reports
                                // OnTrackType.Vehicle.
                                player.Kill(GetOnTrackType() == OnTrackType.Vehicle);
                            }
                            continue;

                        case PlatformPhysicsMaterial.Runnable:
                            continue;
                    }
                }
            }
        }
    }
}
