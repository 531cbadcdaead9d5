/// <summary>
/// Marks a PFX trail prefab with the costumes it belongs to and the body parts it is attached to.
/// </summary>
public class CostumeTrail : MonoBehaviour
{
	public string MatchCostumeName = string.Empty;
	public bool AttachToLeftHand;
	public bool AttachToRightHand;
	public bool AttachToLeftFoot;
	public bool AttachToRightFoot;
}
