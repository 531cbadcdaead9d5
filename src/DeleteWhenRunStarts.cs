/*
 * Destroys its own GameObject once the track's run has started.
 */
using UnityEngine;

public class DeleteWhenRunStarts : MonoBehaviour {

    void Update()
    {
        if (Track.inst.runStarted)
        {
            Destroy(gameObject);
        }
    }
}
