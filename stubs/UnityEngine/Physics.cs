// Stand-in for the Unity engine's physics types: colliders with AABB trigger overlaps and casts, the layer collision matrix (not the real engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		bool m_enabled = true;
		[SerializeField]
		bool m_isTrigger;

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool isTrigger { get { return m_isTrigger; } set { m_isTrigger = value; } }
		public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

		// World axis-aligned box around the collider's local box, through the transform's rotation and scale.
		public Bounds bounds { get { return ToWorld(transform, LocalBounds()); } }

		internal virtual Bounds LocalBounds() { return new Bounds(Vector3.zero, Vector3.one); }

		internal static Bounds ToWorld(Transform t, Bounds local)
		{
			Vector3 c = t.TransformPoint(local.center);
			Vector3 h = Vector3.Scale(local.extents, t.lossyScale);
			Quaternion q = t.rotation;
			Vector3 ax = q * new Vector3(h.x, 0f, 0f), ay = q * new Vector3(0f, h.y, 0f), az = q * new Vector3(0f, 0f, h.z);
			Vector3 e = new Vector3(
				Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
				Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y),
				Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
			return new Bounds(c, e * 2f);
		}

		// Ray against the collider's world bounds.
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Bounds b = bounds;
			float distance;
			if (!m_enabled || !b.IntersectRay(ray, out distance) || distance > maxDistance)
			{
				return false;
			}
			Vector3 point = ray.GetPoint(distance);
			Vector3 local = point - b.center;
			Vector3 normal = Vector3.zero;
			float best = -1f;
			for (int i = 0; i < 3; i++)
			{
				float f = b.extents[i] > 0f ? Mathf.Abs(local[i]) / b.extents[i] : 1f;
				if (f > best)
				{
					best = f;
					normal = Vector3.zero;
					normal[i] = Mathf.Sign(local[i]);
				}
			}
			hitInfo.point = point;
			hitInfo.normal = normal;
			hitInfo.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override Bounds LocalBounds() { return new Bounds(center, size); }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public float radius = 0.5f;
		public float height = 2f;
		public int direction = 1;

		internal override Bounds LocalBounds()
		{
			Vector3 size = Vector3.one * radius * 2f;
			size[direction] = Mathf.Max(height, radius * 2f);
			return new Bounds(center, size);
		}
	}

	public class MeshCollider : Collider
	{
		internal override Bounds LocalBounds()
		{
			Renderer r = GetComponent<Renderer>();
			return r != null ? r.localBounds : base.LocalBounds();
		}
	}

	public class Rigidbody : Component
	{
		public bool detectCollisions = true;
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		/// <summary>
		/// Never set here, so it is always 0; Unity reports the triangle hit on a MeshCollider.
		/// </summary>
		public int triangleIndex { get; }
		public Collider collider { get; set; }
	}

	public struct ContactPoint
	{
		public ContactPoint(Vector3 normal, Collider otherCollider)
		{
			this.normal = normal;
			this.otherCollider = otherCollider;
		}

		public Vector3 normal { get; }
		public Collider otherCollider { get; }
	}

	// Collisions are not simulated: the host builds one and sends it as a message.
	public class Collision
	{
		public Collision(params ContactPoint[] contacts)
		{
			this.contacts = contacts;
		}

		public ContactPoint[] contacts { get; }
	}

	public static class Physics
	{
		static bool[,] s_ignore = new bool[32, 32];
		static HashSet<long> s_overlaps = new HashSet<long>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			s_ignore[layer1, layer2] = ignore;
			s_ignore[layer2, layer1] = ignore;
		}

		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return s_ignore[layer1, layer2]; }

		// Casts meet the world bounds of the enabled colliders on the mask's layers.
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
		{
			RaycastHit hit;
			foreach (Collider c in OnLayers(layerMask))
			{
				if (c.Raycast(new Ray(origin, direction), out hit, maxDistance))
				{
					return true;
				}
			}
			return false;
		}

		// The capsule's box swept along direction: each collider's bounds grow by that box and meet a ray
		// from its centre. As in the engine, a collider the capsule overlaps at the start is not found.
		public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			Vector3 length = point2 - point1;
			Vector3 size = new Vector3(Mathf.Abs(length.x), Mathf.Abs(length.y), Mathf.Abs(length.z)) + Vector3.one * radius * 2f;
			Ray ray = new Ray((point1 + point2) * 0.5f, direction);
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (Collider c in OnLayers(layerMask))
			{
				Bounds b = c.bounds;
				float distance;
				if (new Bounds(b.center, b.size + size).IntersectRay(ray, out distance) && distance > 0f && distance <= nearest)
				{
					nearest = distance;
					Vector3 p = ray.GetPoint(distance), lo = b.min, hi = b.max;
					hitInfo.point = new Vector3(Mathf.Clamp(p.x, lo.x, hi.x), Mathf.Clamp(p.y, lo.y, hi.y), Mathf.Clamp(p.z, lo.z, hi.z));
					// The hit normal is left zero here, unlike Unity, which gives the surface
					// normal at the hit point.
					hitInfo.collider = c;
				}
			}
			return hitInfo.collider != null;
		}

		static List<Collider> OnLayers(int layerMask)
		{
			return EngineHost.s_colliders.FindAll(c => Usable(c) && (layerMask & (1 << c.m_gameObject.m_layer)) != 0);
		}

		internal static void Reset()
		{
			s_ignore = new bool[32, 32];
			s_overlaps.Clear();
		}

		static bool Usable(Collider c)
		{
			return !c.m_destroyed && c.enabled && c.m_gameObject.activeInHierarchy && c.m_gameObject.inScene;
		}

		static long Key(Collider a, Collider b)
		{
			int x = a.GetInstanceID(), y = b.GetInstanceID();
			return x < y ? ((long)x << 32) | (uint)y : ((long)y << 32) | (uint)x;
		}

		// One fixed step: OnTriggerEnter when bounds start to overlap.
		internal static void UpdateTriggers()
		{
			List<Collider> live = new List<Collider>();
			List<Bounds> boxes = new List<Bounds>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			foreach (Collider c in EngineHost.s_colliders.ToArray())
			{
				Rigidbody body = Usable(c) ? c.attachedRigidbody : null;
				if (Usable(c) && (body == null || body.detectCollisions))
				{
					live.Add(c);
					boxes.Add(c.bounds);
					bodies.Add(body);
				}
			}
			HashSet<long> now = new HashSet<long>();
			List<KeyValuePair<Collider, Collider>> entered = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < live.Count; i++)
			{
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					// Unlike Unity, no Rigidbody is needed on either side: two static trigger
					// colliders still get OnTriggerEnter here.
					if ((!a.isTrigger && !b.isTrigger) || a.m_gameObject == b.m_gameObject || (bodies[i] != null && bodies[i] == bodies[j]) || s_ignore[a.m_gameObject.m_layer, b.m_gameObject.m_layer] || !boxes[i].Intersects(boxes[j]))
					{
						continue;
					}
					long key = Key(a, b);
					now.Add(key);
					if (!s_overlaps.Contains(key))
					{
						entered.Add(new KeyValuePair<Collider, Collider>(a, b));
					}
				}
			}
			// Pairs that stop overlapping drop out of the set silently: no OnTriggerStay or
			// OnTriggerExit is ever sent, unlike Unity.
			s_overlaps = now;
			foreach (KeyValuePair<Collider, Collider> pair in entered)
			{
				Notify(pair.Key, pair.Value);
			}
		}

		static void Notify(Collider a, Collider b)
		{
			if (Usable(a) && Usable(b))
			{
				EngineHost.SendToObject(a.m_gameObject, "OnTriggerEnter", b);
			}
			if (Usable(a) && Usable(b))
			{
				EngineHost.SendToObject(b.m_gameObject, "OnTriggerEnter", a);
			}
		}
	}
}
