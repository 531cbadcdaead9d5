// Stand-in for the DeltaDNA SDK's Singleton<T>: the live component, or a new object carrying it, kept across scene loads.
using UnityEngine;

namespace DeltaDNA
{
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T m_instance;

		public static T Instance
		{
			get
			{
				if (m_instance == null)
				{
					m_instance = (T)FindObjectOfType(typeof(T));
					if (m_instance == null)
					{
						GameObject go = new GameObject(typeof(T).Name);
						DontDestroyOnLoad(go);
						m_instance = go.AddComponent<T>();
					}
				}
				return m_instance;
			}
		}
	}
}
