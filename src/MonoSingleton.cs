using UnityEngine;

/// <summary>
/// One live instance of T: inst finds it in the scene, or creates a game object carrying T when
/// there is none. X.inst and MonoSingleton&lt;X&gt;.inst are the same static.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
	static T s_inst;

	public static T inst
	{
		get
		{
			if (s_inst == null)
			{
				s_inst = FindObjectOfType(typeof(T)) as T;
				if (s_inst == null)
				{
					s_inst = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return s_inst;
		}
	}

	public static bool HasInstance()
	{
		if (s_inst == null)
		{
			s_inst = FindObjectOfType(typeof(T)) as T;
		}
		return s_inst != null;
	}

	/// <summary>
	/// Registers this instance; a second one, e.g. from a persistent manager's scene loaded again,
	/// removes itself.
	/// </summary>
	protected virtual void Awake()
	{
		if (s_inst == null)
		{
			s_inst = (T)this;
		}
		else if (s_inst != this)
		{
			Destroy(this);
		}
	}

	protected virtual void OnDestroy()
	{
		if (s_inst == this)
		{
			s_inst = null;
		}
	}
}
