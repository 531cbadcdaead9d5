// Stand-in for the Unity engine's rendering types: Renderer, Material, Shader, Texture, Camera, Projector; they keep what is set, nothing is drawn (not the real engine).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags
	{
		Skybox = 1,
		Nothing = 4
	}

	public class Renderer : Component
	{
		[SerializeField]
		bool m_enabled = true;
		[SerializeField]
		Material[] m_materials = new Material[0];
		bool[] m_instanced = new bool[0];

		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public bool castShadows { get; set; }
		public bool receiveShadows { get; set; }

		internal Bounds localBounds { get { return new Bounds(Vector3.zero, Vector3.one); } }

		// A unit box through the transform (no mesh is kept).
		public Bounds bounds { get { return Collider.ToWorld(transform, localBounds); } }

		public Material sharedMaterial
		{
			get { return m_materials.Length > 0 ? m_materials[0] : null; }
			set { sharedMaterials = new Material[] { value }; }
		}

		public Material[] sharedMaterials
		{
			get { return (Material[])m_materials.Clone(); }
			set
			{
				m_materials = value != null ? (Material[])value.Clone() : new Material[0];
				m_instanced = new bool[m_materials.Length];
			}
		}

		// Like Unity, reading material gives this renderer its own copy of the shared one (once).
		public Material material
		{
			get { return Instanced(0); }
			set { sharedMaterial = value; }
		}

		public Material[] materials
		{
			get
			{
				Material[] result = new Material[m_materials.Length];
				for (int i = 0; i < result.Length; i++)
				{
					result[i] = Instanced(i);
				}
				return result;
			}
		}

		Material Instanced(int index)
		{
			if (index >= m_materials.Length)
			{
				return null;
			}
			if (m_instanced.Length != m_materials.Length)
			{
				m_instanced = new bool[m_materials.Length];
			}
			if (!m_instanced[index] && m_materials[index] != null)
			{
				Material copy = new Material(m_materials[index]);
				copy.name = m_materials[index].name + " (Instance)";
				m_materials[index] = copy;
				m_instanced[index] = true;
			}
			return m_materials[index];
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class Shader : Object
	{
		static Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();
		static HashSet<string> s_keywords = new HashSet<string>();
		static Dictionary<string, Vector4> s_globalVectors = new Dictionary<string, Vector4>();

		public static Shader Find(string name)
		{
			Shader s;
			if (!s_shaders.TryGetValue(name, out s))
			{
				// Any name gives a shader here, made on first request and then reused, while
				// Unity's Shader.Find returns null for a shader it cannot find.
				s = new Shader();
				s.name = name;
				s_shaders[name] = s;
			}
			return s;
		}

		public static void EnableKeyword(string keyword) { s_keywords.Add(keyword); }
		public static void DisableKeyword(string keyword) { s_keywords.Remove(keyword); }
		public static void SetGlobalVector(string propertyName, Vector4 vec) { s_globalVectors[propertyName] = vec; }
	}

	public class Material : Object
	{
		Dictionary<string, Vector4> m_vectors = new Dictionary<string, Vector4>();
		Dictionary<string, float> m_floats = new Dictionary<string, float>();
		Dictionary<string, string> m_tags = new Dictionary<string, string>();

		public Shader shader;
		public Vector2 mainTextureOffset;

		public Material(Shader shader)
		{
			this.shader = shader;
			m_name = shader != null ? shader.name : "";
		}

		public Material(Material source)
		{
			m_name = source.m_name;
			CopyFrom(source);
		}

		void CopyFrom(Material source)
		{
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			m_vectors = new Dictionary<string, Vector4>(source.m_vectors);
			m_floats = new Dictionary<string, float>(source.m_floats);
			m_tags = new Dictionary<string, string>(source.m_tags);
		}

		protected override Object CloneAsset()
		{
			Material copy = (Material)base.CloneAsset();
			copy.CopyFrom(this);
			return copy;
		}

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }

		public void SetColor(string propertyName, Color color) { m_vectors[propertyName] = color; }
		public void SetVector(string propertyName, Vector4 vector) { m_vectors[propertyName] = vector; }
		public void SetFloat(string propertyName, float value) { m_floats[propertyName] = value; }

		public Color GetColor(string propertyName)
		{
			Vector4 v;
			return m_vectors.TryGetValue(propertyName, out v) ? (Color)v : Color.white;
		}

		public float GetFloat(string propertyName)
		{
			float f;
			return m_floats.TryGetValue(propertyName, out f) ? f : 0f;
		}

		// Shader tags are not loaded; the host sets them with SetOverrideTag.
		public void SetOverrideTag(string tag, string val) { m_tags[tag] = val; }

		public string GetTag(string tag, bool searchFallbacks, string defaultValue)
		{
			string v;
			return m_tags.TryGetValue(tag, out v) ? v : defaultValue;
		}
	}

	public class Texture : Object
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public bool orthographic;
		public float orthographicSize = 5f;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public int cullingMask = -1;

		internal Shader m_replacementShader;
		internal string m_replacementTag;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled)
					{
						return c;
					}
				}
				return null;
			}
		}

		public void CopyFrom(Camera other)
		{
			fieldOfView = other.fieldOfView;
			nearClipPlane = other.nearClipPlane;
			farClipPlane = other.farClipPlane;
			depth = other.depth;
			orthographic = other.orthographic;
			orthographicSize = other.orthographicSize;
			clearFlags = other.clearFlags;
			backgroundColor = other.backgroundColor;
			cullingMask = other.cullingMask;
			transform.position = other.transform.position;
			transform.rotation = other.transform.rotation;
		}

		public void SetReplacementShader(Shader shader, string replacementTag)
		{
			m_replacementShader = shader;
			m_replacementTag = replacementTag;
		}
	}

	public class Projector : Behaviour
	{
		public int ignoreLayers;
		public Material material;
	}
}
