/*
 * Wraps Resources.Load with a lazily created shared instance. A missing path or an asset of
 * another type yields null and logs a warning naming the type and the path.
 */
using UnityEngine;

/// <summary>
/// Loads game resources by path from Resources.
/// </summary>
public class ResourceManager
{
	private static ResourceManager m_instance;

	public static ResourceManager Instance
	{
		get
		{
			if (m_instance == null)
			{
				m_instance = new ResourceManager();
			}
			return m_instance;
		}
	}

	public T GetResource<T>(string path) where T : Object
	{
		T resource = Resources.Load(path, typeof(T)) as T;
		if (resource == null)
		{
			Debug.LogWarning("ResourceManager: no " + typeof(T).Name + " at '" + path + "'");
		}
		return resource;
	}
}
