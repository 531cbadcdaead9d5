using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps deactivated clones of prefabs for reuse. Instantiate hands back a kept clone of that
/// prefab, reactivated and awoken again, or makes a new one that points back at this pool; Destroy deactivates a
/// clone and keeps it.
/// </summary>
public class Pool
{
	Dictionary<Poolable, Stack<Poolable>> m_free = new Dictionary<Poolable, Stack<Poolable>>();
	Dictionary<GameObject, Made> m_made = new Dictionary<GameObject, Made>();

	// A clone this pool made and the prefab it was made from.
	class Made
	{
		public Poolable clone;
		public Poolable prefab;
	}

	public Poolable Instantiate(Poolable prefab)
	{
		Stack<Poolable> free;
		if (m_free.TryGetValue(prefab, out free))
		{
			while (free.Count > 0)
			{
				Poolable kept = free.Pop();
				// Kept clones sit at the root, so a scene load may have destroyed them.
				if (kept != null)
				{
					kept.gameObject.SetActive(true);
					kept.gameObject.BroadcastMessage("Awake", SendMessageOptions.DontRequireReceiver);
					return kept;
				}
			}
		}

		Poolable clone = (Poolable)Object.Instantiate(prefab);
		clone.pool = this;
		Made made = new Made();
		made.clone = clone;
		made.prefab = prefab;
		m_made[clone.gameObject] = made;
		return clone;
	}

	/// <summary>
	/// An object this pool did not make is destroyed.
	/// </summary>
	public void Destroy(GameObject go)
	{
		Made made;
		if (!m_made.TryGetValue(go, out made))
		{
			Object.Destroy(go);
			return;
		}

		go.SetActive(false);
		go.transform.parent = null;

		Stack<Poolable> free;
		if (!m_free.TryGetValue(made.prefab, out free))
		{
			free = new Stack<Poolable>();
			m_free[made.prefab] = free;
		}
		free.Push(made.clone);
	}
}
