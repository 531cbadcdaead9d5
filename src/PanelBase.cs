/// <summary>
/// Marks a front-end panel: PanelController registers the first PanelBase on each of its direct
/// children and shows one of them at a time by activating its GameObject.
/// </summary>
public class PanelBase : MonoBehaviour
{
}
