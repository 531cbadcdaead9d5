// Stand-in for the Unity engine's Mecanim types: Animator keeps parameters, layer weights and state; nothing is animated (not the real engine).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public sealed class AnimationClip : Object
	{
	}

	public class Avatar : Object
	{
		public bool isValid { get; } = true;
	}

	public class RuntimeAnimatorController : Object
	{
	}

	public sealed class AnimatorOverrideController : RuntimeAnimatorController
	{
		Dictionary<string, AnimationClip> m_overrides = new Dictionary<string, AnimationClip>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		// The override for the original clip of that name.
		public AnimationClip this[string name]
		{
			set { m_overrides[name] = value; }
		}
	}

	public sealed class Animator : Behaviour
	{
		Dictionary<int, float> m_floats = new Dictionary<int, float>();
		Dictionary<int, bool> m_bools = new Dictionary<int, bool>();
		[SerializeField]
		List<float> m_layerWeights = new List<float> { 1f };

		public RuntimeAnimatorController runtimeAnimatorController;
		public Avatar avatar;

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

		public void SetFloat(int id, float value) { m_floats[id] = value; }
		public void SetBool(int id, bool value) { m_bools[id] = value; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetTrigger(int id) { m_bools[id] = true; }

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
	}
}
