using System.Collections.Generic;
using UnityEngine;

// Drives a bot's (or a hare's) model through its Animator: the base layer that the current state names, with its
// speed; overlay layers played for a while on top ("Anim_SearchHand", "Anim_Barking"...); the Animator's ints
// ("WhichIdle"...); and the speed the bot moves at, which the footsteps listen to.
public class C_BotAnimManager : MonoBehaviour
{
	// Values of "WhichIdle" while looking around
	public enum CharacterAnimationLookingType
	{
		None = 0,
		Showoff = 1,
		Inquisitive = 2
	}

	public Animator m_pAnimator;
	public string m_CurrentLayer;
	public float m_Speed;						// metres per second over the ground, measured each frame

	// overlay layer name -> time it ends (float.MaxValue: until stopped)
	private Dictionary<string, float> m_Overlays = new Dictionary<string, float>();
	private Vector3 m_LastPosition;

	void Awake()
	{
		m_LastPosition = transform.position;
	}

	void Update()
	{
		if (Time.deltaTime > 0)
		{
			Vector3 moved = transform.position - m_LastPosition;
			moved.y = 0;
			m_Speed = moved.magnitude / Time.deltaTime;
		}
		m_LastPosition = transform.position;

		Animator animator = GetAnimator();
		if (animator != null)
		{
			animator.SetFloat("Speed", m_Speed);
		}

		// End the overlays whose time is up
		List<string> ended = new List<string>();
		foreach (KeyValuePair<string, float> overlay in m_Overlays)
		{
			if (overlay.Value < Time.time)
			{
				ended.Add(overlay.Key);
			}
		}
		if (ended.Count > 0)
		{
			foreach (string name in ended)
			{
				m_Overlays.Remove(name);
			}
			ApplyLayerWeights();
		}
	}

	// Makes the named layer the one the model plays (the others off, overlays kept) at the given speed.
	public void SetLayer(string layerName, float speed)
	{
		m_CurrentLayer = layerName;

		Animator animator = GetAnimator();
		if (animator != null)
		{
			animator.speed = speed;
		}
		ApplyLayerWeights();
	}

	// Plays the named layer on top for the given seconds; a negative time plays it until StopOverlayAnimation.
	public void StartOverlayAnimation(string layerName, float seconds)
	{
		m_Overlays[layerName] = seconds < 0 ? float.MaxValue : Time.time + seconds;
		ApplyLayerWeights();
	}

	// Stops the named overlay; nothing happens when it isn't playing.
	public void StopOverlayAnimation(string layerName)
	{
		if (m_Overlays.Remove(layerName))
		{
			ApplyLayerWeights();
		}
	}

	public void SetAnimatorInt(string parameterName, int value)
	{
		Animator animator = GetAnimator();
		if (animator != null)
		{
			animator.SetInteger(parameterName, value);
		}
	}

	// How much the clip shows in what the model plays now: its weight in each layer's current state, times the layer's weight.
	public float FindWeightForAnim(AnimationClip clip)
	{
		Animator animator = GetAnimator();
		if (animator == null || clip == null)
		{
			return 0;
		}

		float weight = 0;
		for (int layer = 0; layer < animator.layerCount; layer++)
		{
			float layerWeight = layer == 0 ? 1 : animator.GetLayerWeight(layer);
			foreach (AnimationInfo info in animator.GetCurrentAnimationClipState(layer))
			{
				if (info.clip == clip)
				{
					weight += info.weight * layerWeight;
				}
			}
		}
		return weight;
	}

	private void ApplyLayerWeights()
	{
		Animator animator = GetAnimator();
		if (animator == null)
		{
			return;
		}

		// Layer 0 is the Animator's base layer and always plays fully.
		for (int layer = 1; layer < animator.layerCount; layer++)
		{
			string layerName = animator.GetLayerName(layer);
			bool plays = layerName == m_CurrentLayer || m_Overlays.ContainsKey(layerName);
			animator.SetLayerWeight(layer, plays ? 1 : 0);
		}
	}

	// The Animator sits on the model, a child of the bot.
	private Animator GetAnimator()
	{
		if (m_pAnimator == null)
		{
			m_pAnimator = GetComponentInChildren<Animator>();
		}
		return m_pAnimator;
	}
}
