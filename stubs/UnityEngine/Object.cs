// Stand-in for the Unity engine's Object: names, ids, Instantiate, Destroy, FindObjectsOfType (not the real engine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;

		internal string m_name = "";
		internal bool m_destroyed;
		int m_instanceId = ++s_nextId;

		public string name
		{
			get { Component c = this as Component; return c != null ? c.m_gameObject.m_name : m_name; }
			set { Component c = this as Component; if (c != null) c.m_gameObject.m_name = value; else m_name = value; }
		}

		public int GetInstanceID() { return m_instanceId; }

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		/// <summary>
		/// Destroyed objects are compared by reference here, so a destroyed object's Equals(null)
		/// gives false, while Unity's Equals treats it as equal to null, as its == operator does.
		/// </summary>
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return m_instanceId; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
			{
				return an && bn;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }

		public static void Destroy(Object obj, float t)
		{
			if (!IsNull(obj))
			{
				EngineHost.QueueDestroy(obj, t);
			}
		}

		public static void DontDestroyOnLoad(Object target)
		{
			// Unity applies DontDestroyOnLoad only to root objects, or components on them, and
			// only warns for others; this stub marks the root of whatever hierarchy the target
			// sits in.
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			Array.Copy(all, result, all.Length);
			return result;
		}

		// Scene objects only (not prefabs), on active game objects.
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> result = new List<Object>();
			foreach (GameObject go in EngineHost.s_objects.ToArray())
			{
				if (go.m_destroyed || !go.inScene || !go.activeInHierarchy)
				{
					continue;
				}
				if (type.IsInstanceOfType(go))
				{
					result.Add(go);
				}
				foreach (Component c in go.m_components)
				{
					if (!c.m_destroyed && type.IsInstanceOfType(c))
					{
						result.Add(c);
					}
				}
			}
			return result.ToArray();
		}

		public static Object Instantiate(Object original)
		{
			return Clone(original, null, false);
		}

		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
		{
			return Clone(original, parent, worldPositionStays);
		}

		protected virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_instanceId = ++s_nextId;
			return copy;
		}

		static Object Clone(Object original, Transform parent, bool worldPositionStays)
		{
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source == null)
			{
				Object copy = original.CloneAsset();
				copy.m_name = original.m_name + "(Clone)";
				return copy;
			}

			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			EngineHost.s_buildDepth++;
			GameObject clone;
			try
			{
				clone = CloneHierarchy(source, null, map);
				foreach (KeyValuePair<Object, Object> pair in new List<KeyValuePair<Object, Object>>(map))
				{
					if (pair.Key is Component && !(pair.Key is Transform))
					{
						CopySerializedFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
					}
				}
				clone.m_name = source.m_name + "(Clone)";
				if (parent != null)
				{
					clone.transform.SetParent(parent, worldPositionStays);
				}
			}
			finally
			{
				EngineHost.s_buildDepth--;
			}
			EngineHost.Refresh(clone);
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.m_name);
			go.m_activeSelf = source.m_activeSelf;
			go.m_layer = source.m_layer;
			go.m_tag = source.m_tag;
			Transform st = source.transform, t = go.transform;
			t.m_parent = parent;
			if (parent != null)
			{
				parent.m_children.Add(t);
			}
			t.m_localPosition = st.m_localPosition;
			t.m_localRotation = st.m_localRotation;
			t.m_localScale = st.m_localScale;
			map[source] = go;
			map[st] = t;
			foreach (Component c in source.m_components)
			{
				if (!(c is Transform) && !c.m_destroyed)
				{
					map[c] = go.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in st.m_children.ToArray())
			{
				CloneHierarchy(child.gameObject, t, map);
			}
			return go;
		}

		// Unity's serialization rule: public fields without [NonSerialized] and fields with [SerializeField].
		static void CopySerializedFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))
					{
						continue;
					}
					object value;
					if (TryCopyValue(f.GetValue(from), f.FieldType, map, depth, out value))
					{
						f.SetValue(to, value);
					}
				}
			}
		}

		static bool IsPlainValue(Type t)
		{
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || (t.IsValueType && t.Namespace == "UnityEngine");
		}

		static bool TryCopyValue(object value, Type type, Dictionary<Object, Object> map, int depth, out object result)
		{
			result = value;
			if (IsPlainValue(type))
			{
				return true;
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				Object mapped;
				if (value != null && map.TryGetValue((Object)value, out mapped))
				{
					result = mapped;
				}
				return true;
			}
			if (depth > 7)
			{
				return false;
			}
			// Arrays and lists whose elements are themselves arrays or lists are copied here,
			// while Unity's serializer does not serialize such nested collections and skips those
			// fields.
			if (type.IsArray && type.GetArrayRank() == 1)
			{
				Type et = type.GetElementType();
				// A null array or list field stays null in the clone here, while Unity's
				// serializer gives an empty one.
				if (value == null)
				{
					return IsSerializableElement(et);
				}
				Array src = (Array)value;
				Array dst = Array.CreateInstance(et, src.Length);
				for (int i = 0; i < src.Length; i++)
				{
					object element;
					if (!TryCopyValue(src.GetValue(i), et, map, depth + 1, out element))
					{
						return false;
					}
					dst.SetValue(element, i);
				}
				result = dst;
				return true;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				if (value == null)
				{
					return IsSerializableElement(et);
				}
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value)
				{
					object element;
					if (!TryCopyValue(item, et, map, depth + 1, out element))
					{
						return false;
					}
					dst.Add(element);
				}
				result = dst;
				return true;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && !type.IsAbstract && !type.IsInterface && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType)
			{
				// A null field of a [Serializable] class stays null in the clone here, while
				// Unity's serializer fills such a field with a new default instance.
				if (value == null)
				{
					return true;
				}
				object copy = type.IsValueType ? value : (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type));
				CopySerializedFields(value, copy, type, map, depth + 1);
				result = copy;
				return true;
			}
			return false;
		}

		static bool IsSerializableElement(Type t)
		{
			return IsPlainValue(t) || typeof(Object).IsAssignableFrom(t) || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsArray && !t.IsGenericType);
		}
	}
}
