// Stand-in for the Unity engine's GameObject: components, tag, layer, activation, messages, Find (not the real engine).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a name, tag, layer, active flag and a list of components whose first entry is always
	/// its own Transform, and registers itself with EngineHost when created. Component lookups,
	/// messages and Find walk that list and the Transform parent and child links, skipping
	/// destroyed components; messages and Find also skip inactive objects and prefab templates.
	/// </summary>
	public sealed class GameObject : Object
	{
		static Dictionary<string, Type> s_typesByName = new Dictionary<string, Type>();

		internal List<Component> m_components = new List<Component>();
		internal bool m_activeSelf = true;
		internal int m_layer;
		internal string m_tag = "Untagged";
		internal bool m_dontDestroyOnLoad;
		internal bool m_prefab;
		Transform m_transform;

		public GameObject(string name)
		{
			m_name = name;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			m_components.Add(m_transform);
			EngineHost.s_objects.Add(this);
		}

		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any int is stored here, while Unity rejects a layer outside 0 to 31 with an error.
		/// </summary>
		public int layer { get { return m_layer; } set { m_layer = value; } }
		/// <summary>
		/// The tag can only be set here; Unity's tag property can also be read.
		/// </summary>
		public string tag { set { m_tag = value; } }
		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get { return m_activeSelf && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}

		// Not part of a prefab template: receives messages and is found by Find/FindObjectsOfType.
		internal bool inScene { get { return !m_destroyed && !m_transform.root.m_gameObject.m_prefab; } }

		public void SetActive(bool value)
		{
			if (m_activeSelf != value)
			{
				m_activeSelf = value;
				EngineHost.Refresh(this);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			m_components.Add(c);
			EngineHost.Register(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null)
			{
				EngineHost.RefreshBehaviour(b);
			}
			return c;
		}

		// Unity 4: the class is looked up by its simple name.
		public Component AddComponent(string className)
		{
			Type t = FindComponentType(className);
			if (t == null)
			{
				Debug.LogError("AddComponent: class '" + className + "' not found");
				return null;
			}
			return AddComponent(t);
		}

		static Type FindComponentType(string className)
		{
			Type found;
			if (s_typesByName.TryGetValue(className, out found))
			{
				return found;
			}
			HashSet<string> seen = new HashSet<string>();
			Queue<Assembly> todo = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (todo.Count > 0 && found == null)
			{
				Assembly a = todo.Dequeue();
				if (!seen.Add(a.FullName))
				{
					continue;
				}
				Type[] types;
				try
				{
					types = a.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types;
				}
				foreach (Type t in types)
				{
					if (t != null && t.Name == className && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
					{
						found = t;
						break;
					}
				}
				foreach (AssemblyName r in a.GetReferencedAssemblies())
				{
					if (!seen.Contains(r.FullName))
					{
						try
						{
							todo.Enqueue(Assembly.Load(r));
						}
						catch (Exception)
						{
						}
					}
				}
			}
			if (found != null)
			{
				s_typesByName[className] = found;
			}
			return found;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public T[] GetComponents<T>()
		{
			List<T> result = new List<T>();
			Collect(typeof(T), false, true, result);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			return (T)(object)GetComponentInChildren(typeof(T), includeInactive);
		}

		public Component GetComponentInChildren(Type type, bool includeInactive)
		{
			List<Component> result = new List<Component>();
			Collect(type, true, includeInactive, result);
			return result.Count > 0 ? result[0] : null;
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> result = new List<T>();
			Collect(typeof(T), true, includeInactive, result);
			return result.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (t.m_gameObject.activeInHierarchy)
				{
					Component c = t.m_gameObject.GetComponent(typeof(T));
					if (c != null)
					{
						return (T)(object)c;
					}
				}
			}
			return default(T);
		}

		void Collect<T>(Type type, bool recurse, bool includeInactive, List<T> result)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			foreach (Component c in m_components)
			{
				if (!c.m_destroyed && type.IsInstanceOfType(c))
				{
					result.Add((T)(object)c);
				}
			}
			if (recurse)
			{
				foreach (Transform child in m_transform.m_children)
				{
					child.m_gameObject.Collect(type, true, includeInactive, result);
				}
			}
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			int received = 0;
			if (activeInHierarchy && inScene)
			{
				received = EngineHost.SendToObject(this, methodName, value);
			}
			CheckReceiver(received, methodName, options);
		}

		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			CheckReceiver(inScene ? Broadcast(methodName, parameter) : 0, methodName, options);
		}

		int Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy)
			{
				return 0;
			}
			int received = EngineHost.SendToObject(this, methodName, parameter);
			foreach (Transform child in m_transform.m_children.ToArray())
			{
				received += child.m_gameObject.Broadcast(methodName, parameter);
			}
			return received;
		}

		void CheckReceiver(int received, string methodName, SendMessageOptions options)
		{
			if (received == 0 && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.s_objects.ToArray())
			{
				if (!go.m_destroyed && go.inScene && go.activeInHierarchy && (name.IndexOf('/') >= 0 ? go.PathMatches(name) : go.m_name == name))
				{
					return go;
				}
			}
			return null;
		}

		bool PathMatches(string path)
		{
			bool rooted = path.StartsWith("/");
			string[] parts = path.Trim('/').Split('/');
			Transform t = m_transform;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				if (t == null || t.m_gameObject.m_name != parts[i])
				{
					return false;
				}
				t = t.m_parent;
			}
			return !rooted || t == null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> result = new List<GameObject>();
			foreach (GameObject go in EngineHost.s_objects.ToArray())
			{
				if (!go.m_destroyed && go.m_tag == tag && go.inScene && go.activeInHierarchy)
				{
					result.Add(go);
				}
			}
			return result.ToArray();
		}
	}
}
