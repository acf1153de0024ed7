// Stand-in for the Unity engine: UnityEngine.Animator, RuntimeAnimatorController and AnimationInfo (keep parameters, layer weights and speed; the layers and their clips come from the controller asset).
using System.Collections.Generic;

namespace UnityEngine
{
	public struct AnimationInfo
	{
		public AnimationClip clip;
		public float weight;
	}

	// The controller asset: its layers' names and the clip that each layer's current state plays (the host sets them, as the asset holds them).
	public class RuntimeAnimatorController : Object
	{
		public string[] layerNames = { "Base Layer" };
		public AnimationClip[] layerClips = new AnimationClip[1];
	}

	public class Animator : Behaviour
	{
		// readonly: a copy made by Instantiate starts with its own, empty, parameters, as a new instance of the controller does.
		private readonly Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private readonly Dictionary<string, int> m_Ints = new Dictionary<string, int>();
		private readonly Dictionary<int, float> m_LayerWeights = new Dictionary<int, float>();

		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;

		public void SetFloat(string name, float value) { m_Floats[name] = value; }
		public float GetFloat(string name) { float v; return m_Floats.TryGetValue(name, out v) ? v : 0f; }

		public void SetInteger(string name, int value) { m_Ints[name] = value; }

		public int layerCount
		{
			get { return runtimeAnimatorController != null && runtimeAnimatorController.layerNames != null ? runtimeAnimatorController.layerNames.Length : 0; }
		}

		public string GetLayerName(int layerIndex)
		{
			if (layerIndex < 0 || layerIndex >= layerCount) return "";
			return runtimeAnimatorController.layerNames[layerIndex];
		}

		// Layer 0 always weighs 1; other layers start at 0.
		public float GetLayerWeight(int layerIndex)
		{
			float w;
			if (m_LayerWeights.TryGetValue(layerIndex, out w)) return w;
			return layerIndex == 0 ? 1f : 0f;
		}

		public void SetLayerWeight(int layerIndex, float weight) { m_LayerWeights[layerIndex] = weight; }

		// The clip that the layer's current state plays, at full weight within its layer.
		public AnimationInfo[] GetCurrentAnimationClipState(int layerIndex)
		{
			RuntimeAnimatorController c = runtimeAnimatorController;
			if (c == null || c.layerClips == null || layerIndex < 0 || layerIndex >= c.layerClips.Length || c.layerClips[layerIndex] == null)
				return new AnimationInfo[0];
			return new AnimationInfo[] { new AnimationInfo { clip = c.layerClips[layerIndex], weight = 1f } };
		}
	}

	public class Avatar : Object
	{
	}
}
