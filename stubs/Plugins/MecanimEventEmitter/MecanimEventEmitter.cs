// Stand-in for the Mecanim Event System's emitter component (animation events are not simulated; the host sends them as messages): holds the animator it watches.
using UnityEngine;

public class MecanimEventEmitter : MonoBehaviour
{
	public Animator animator;
	public RuntimeAnimatorController animatorController;
}
