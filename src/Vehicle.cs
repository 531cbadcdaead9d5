/*
 * Platform that drives itself along a fixed direction at a set speed, scaled by the track time
 * scale. When it is instantiated it is moved back along its path, so it reaches its authored spot
 * when the player does.
 */
using UnityEngine;

[DontCombineMeshesAttribute]
public class Vehicle : Platform
{
    public enum Direction
    {
        Forward,
        Back,
        Left,
        Right,
    }

    public float speed = 10.0f;
    public Direction direction = Direction.Back;

    /// <summary>
    /// Maps each Direction to the opposite world axis, for example Forward to Vector3.back. Back
    /// and any other value go to Vector3.forward.
    /// </summary>
    private Vector3 GetDirectionVector(Direction direction)
    {
        switch (direction)
        {
            case Direction.Forward:
                return Vector3.back;

            case Direction.Left:
                return Vector3.right;

            case Direction.Right:
                return Vector3.left;

            default:
                return Vector3.forward;
        }
    }

    void OnInstantiate(MonoBehaviour parentBehaviour)
    {
        base.OnInstantiate(parentBehaviour);

        // Example: 50 units from the player with chunk speed 25 gives time 2; at speed 10 the
        // vehicle starts 20 units back against its direction of travel.
        float distance = Mathf.Abs(transform.position.z - Player.inst.position.z);
        float time = distance / Track.inst.currentChunk.playerSpeed;
        var directionVector = GetDirectionVector(direction);

        transform.position = transform.position - directionVector * speed * time;
    }

    void Update()
    {
        var directionVector = GetDirectionVector(direction);
        // Track.inst.timeScale scales the movement, so a slowed track slows the vehicles too.
        transform.position = transform.position + directionVector * speed * Time.deltaTime * Track.inst.timeScale;
    }

    public override OnTrackType GetOnTrackType()
    {
        return OnTrackType.Vehicle;
    }
}
