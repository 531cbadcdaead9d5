using UnityEngine;

/// <summary>
/// The game's own base behaviour: helpers the scripts call without a receiver.
/// </summary>
public class MonoBehaviour : UnityEngine.MonoBehaviour
{
	public T GetComponentInDescendants<T>()
	{
		return gameObject.GetComponentInDescendants<T>();
	}

	/// <summary>
	/// The first T on this object or any of its parents, active or not.
	/// </summary>
	public T GetComponentInAscendants<T>()
	{
		for (Transform t = transform; t != null; t = t.parent)
		{
			T component = t.GetComponent<T>();
			if (component != null)
			{
				return component;
			}
		}
		return default(T);
	}

	/// <summary>
	/// Space.Self keeps the original's local position, rotation and scale under the parent;
	/// Space.World keeps its world values. A null parent makes the clone a root.
	/// </summary>
	public static Object Instantiate(Object original, Transform parent, Space space)
	{
		return UnityEngine.Object.Instantiate(original, parent, space == Space.World);
	}

	/// <summary>
	/// True keeps the original's local position, rotation and scale under the parent, as
	/// Space.Self does; false keeps its world values.
	/// </summary>
	public static Object Instantiate(Object original, Transform parent, bool local)
	{
		return Instantiate(original, parent, local ? Space.Self : Space.World);
	}
}
