// Stand-in for the Unity engine's Mecanim types: Animator keeps parameters, layer weights and state; nothing is animated (not the real engine).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class Avatar : Object
	{
		public bool isValid { get; set; } = true;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips { get; set; } = new AnimationClip[0];
	}

	public sealed class AnimatorOverrideController : RuntimeAnimatorController
	{
		Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// The override for the original clip of that name, else the original.
		public AnimationClip this[string name]
		{
			get
			{
				AnimationClip clip;
				if (m_overrides.TryGetValue(name, out clip))
				{
					return clip;
				}
				if (runtimeAnimatorController != null)
				{
					foreach (AnimationClip c in runtimeAnimatorController.animationClips)
					{
						if (c != null && c.name == name)
						{
							return c;
						}
					}
				}
				return null;
			}
			set { m_overrides[name] = value; }
		}

		public AnimationClip this[AnimationClip clip]
		{
			get { return this[clip.name]; }
			set { this[clip.name] = value; }
		}
	}

	public sealed class Animator : Behaviour
	{
		Dictionary<int, float> m_floats = new Dictionary<int, float>();
		Dictionary<int, int> m_ints = new Dictionary<int, int>();
		Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		[SerializeField]
		List<float> m_layerWeights = new List<float> { 1f };

		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;
		public float speed = 1f;

		// Unity reads this from the controller; the host sets it here.
		public int layerCount
		{
			get { return m_layerWeights.Count; }
			set
			{
				while (m_layerWeights.Count < value)
				{
					m_layerWeights.Add(0f);
				}
				if (value >= 1 && m_layerWeights.Count > value)
				{
					m_layerWeights.RemoveRange(value, m_layerWeights.Count - value);
				}
			}
		}

		public string currentStateName { get; private set; }

		// FNV-1a of the UTF-8 name.
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (byte b in Encoding.UTF8.GetBytes(name))
			{
				hash = (hash ^ b) * 16777619;
			}
			return (int)hash;
		}

		public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
		public void SetFloat(int id, float value) { m_floats[id] = value; }
		public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
		public float GetFloat(int id) { float v; return m_floats.TryGetValue(id, out v) ? v : 0f; }

		public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
		public void SetInteger(int id, int value) { m_ints[id] = value; }
		public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
		public int GetInteger(int id) { int v; return m_ints.TryGetValue(id, out v) ? v : 0; }

		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
		public void SetBool(int id, bool value) { m_bools[id] = value; }
		public bool GetBool(string name) { return GetBool(StringToHash(name)); }
		public bool GetBool(int id) { bool v; return m_bools.TryGetValue(id, out v) && v; }

		// A trigger reads back through GetBool until reset, as in Unity.
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { m_bools[id] = true; }
		public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
		public void ResetTrigger(int id) { m_bools[id] = false; }

		public float GetLayerWeight(int layerIndex)
		{
			return layerIndex >= 0 && layerIndex < m_layerWeights.Count ? m_layerWeights[layerIndex] : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight)
		{
			if (layerIndex >= 0 && layerIndex < m_layerWeights.Count)
			{
				m_layerWeights[layerIndex] = weight;
			}
		}

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime) { currentStateName = stateName; }
	}
}
