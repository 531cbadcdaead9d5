/// <summary>
/// An object that a Pool can hand out and take back. A prefab whose pool is set is instantiated
/// through that pool; clones made by a pool point back at it.
/// </summary>
public class Poolable : MonoBehaviour
{
	public Pool pool;
}
