/*
 * Extension helpers, visible in every file through the global using, that find components under a
 * GameObject, add one beside a component, set a vector's y, drop an array element and shuffle a
 * list in place.
 */
global using UnityEngineEx;
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngineEx
{
	/// <summary>
	/// The game's own helpers called on Unity objects, vectors, arrays and lists.
	/// </summary>
	public static class UnityExtensions
	{
		public static T GetComponentInDescendants<T>(this GameObject gameObject, bool includeInactive = false)
		{
			T[] components = gameObject.GetComponentsInChildren<T>(includeInactive);
			// GetComponentsInChildren also checks gameObject itself; no match gives default(T).
			return components.Length > 0 ? components[0] : default(T);
		}

		public static T[] GetComponentsInDescendants<T>(this GameObject gameObject)
		{
			return gameObject.GetComponentsInChildren<T>();
		}

		public static T[] GetComponentsInDescendants<T>(this Component component)
		{
			return component.gameObject.GetComponentsInChildren<T>();
		}

		public static T AddComponent<T>(this Component component) where T : Component
		{
			return component.gameObject.AddComponent<T>();
		}

		public static Vector3 SetY(this Vector3 vector, float y)
		{
			vector.y = y;
			// Vector3 is a struct: only the returned copy has the new y.
			return vector;
		}

		/// <summary>
		/// A new array without the element at index.
		/// </summary>
		public static T[] RemoveAt<T>(this T[] array, int index)
		{
			List<T> list = new List<T>(array);
			list.RemoveAt(index);
			return list.ToArray();
		}

		public static void Shuffle<T>(this List<T> list)
		{
			for (int i = list.Count - 1; i > 0; i--)
			{
				// The int Random.Range excludes its max, so j is in 0..i: a Fisher–Yates shuffle;
				// lists of 0 or 1 items are left as they are.
				int j = Random.Range(0, i + 1);
				T swap = list[i];
				list[i] = list[j];
				list[j] = swap;
			}
		}
	}
}
