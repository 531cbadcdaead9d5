/// <summary>
/// A spawned particle effect; removes itself after lifetime seconds (0 keeps it until Stop).
/// </summary>
public class Effect : MonoBehaviour
{
	public float lifetime;

	void Start()
	{
		if (lifetime > 0f)
		{
			Invoke("Stop", lifetime);
		}
	}

	public void Stop()
	{
		Destroy(gameObject);
	}
}
