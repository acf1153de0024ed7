// Stand-in for the Unity engine: UnityEngine.Animation, AnimationState, AnimationClip, AnimationEvent and their enums (keep clips and play states; a state's time runs with game time; nothing is posed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
	}

	public sealed class AnimationEvent
	{
		public Object objectReferenceParameter;
	}

	public sealed class AnimationClip : Object
	{
		// Seconds; the asset holds it (the host sets it on the clips it makes).
		public float length;
		public WrapMode wrapMode = WrapMode.Default;
	}

	// One clip's play state on an Animation: its time runs at `speed` while enabled.
	public sealed class AnimationState : TrackedReference
	{
		internal Animation m_Animation;
		private AnimationClip m_Clip;
		private string m_Name;
		private bool m_Enabled;
		private float m_Speed = 1f;
		private float m_TimeAtMark;
		private float m_Mark;

		public float weight;
		public int layer;
		public WrapMode wrapMode = WrapMode.Default;
		public AnimationBlendMode blendMode = AnimationBlendMode.Blend;

		internal AnimationState(Animation animation, AnimationClip clip, string name)
		{
			m_Animation = animation;
			m_Clip = clip;
			m_Name = name;
		}

		internal AnimationState CopyFor(Animation animation)
		{
			AnimationState copy = new AnimationState(animation, m_Clip, m_Name);
			copy.m_Speed = m_Speed;
			copy.weight = 0f;
			copy.layer = layer;
			copy.wrapMode = wrapMode;
			copy.blendMode = blendMode;
			return copy;
		}

		public string name
		{
			get { return m_Name; }
			set { m_Name = value; }
		}

		public float length { get { return m_Clip != null ? m_Clip.length : 0f; } }

		private static float Now { get { return Time.time; } }

		// The wrap mode in force: the state's, else the Animation's, else the clip's.
		private WrapMode EffectiveWrap
		{
			get
			{
				if (wrapMode != WrapMode.Default) return wrapMode;
				if (m_Animation != null && m_Animation.wrapMode != WrapMode.Default) return m_Animation.wrapMode;
				return m_Clip != null ? m_Clip.wrapMode : WrapMode.Default;
			}
		}

		private float RawTime { get { return m_Enabled ? m_TimeAtMark + (Now - m_Mark) * m_Speed : m_TimeAtMark; } }

		// A clip that plays once stops at its end, and its time goes back to 0, as in Unity.
		private void CheckEnd()
		{
			if (!m_Enabled) return;
			WrapMode w = EffectiveWrap;
			if (w != WrapMode.Default && w != WrapMode.Once) return;
			float t = RawTime;
			if ((m_Speed >= 0f && t > length) || (m_Speed < 0f && t < 0f))
			{
				m_Enabled = false;
				m_TimeAtMark = 0f;
				weight = 0f;
			}
		}

		public bool enabled
		{
			get { CheckEnd(); return m_Enabled; }
			set
			{
				CheckEnd();
				if (m_Enabled == value) return;
				m_TimeAtMark = RawTime;
				m_Mark = Now;
				m_Enabled = value;
			}
		}

		public float speed
		{
			get { return m_Speed; }
			set
			{
				m_TimeAtMark = RawTime;
				m_Mark = Now;
				m_Speed = value;
			}
		}

		internal void Start()
		{
			m_TimeAtMark = 0f;
			m_Mark = Now;
			m_Enabled = true;
		}

		internal void Halt()
		{
			m_Enabled = false;
			m_TimeAtMark = 0f;
			weight = 0f;
		}
	}

	public class TrackedReference
	{
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		// The states, kept in a holder that knows its Animation: a copy made by Instantiate takes its own states on first use.
		private sealed class States
		{
			public Animation owner;
			public List<AnimationState> list = new List<AnimationState>();
		}

		private States m_States;

		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode = WrapMode.Default;

		protected internal override void OnEngineEnable() { if (playAutomatically && clip != null) Play(); }

		private List<AnimationState> MyStates
		{
			get
			{
				if (m_States == null)
					m_States = new States { owner = this };
				else if (m_States.owner != this)
				{
					States mine = new States { owner = this };
					foreach (AnimationState s in m_States.list)
						mine.list.Add(s.CopyFor(this));
					m_States = mine;
				}
				// The default clip has its state, as in Unity.
				if (clip != null && Find(m_States.list, clip.name) == null)
					m_States.list.Add(new AnimationState(this, clip, clip.name));
				return m_States.list;
			}
		}

		private static AnimationState Find(List<AnimationState> list, string name)
		{
			foreach (AnimationState s in list)
				if (s.name == name) return s;
			return null;
		}

		public AnimationState this[string name] { get { return Find(MyStates, name); } }

		public IEnumerator GetEnumerator() { return MyStates.ToArray().GetEnumerator(); }

		public bool IsPlaying(string name)
		{
			AnimationState s = this[name];
			return s != null && s.enabled;
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (clip == null) return;
			List<AnimationState> list = MyStates;
			AnimationState old = Find(list, newName);
			if (old != null) list.Remove(old);
			list.Add(new AnimationState(this, clip, newName));
		}

		public bool Play() { return Play(PlayMode.StopSameLayer); }

		public bool Play(PlayMode mode) { return clip != null && Play(clip.name, mode); }

		public bool Play(string animation) { return Play(animation, PlayMode.StopSameLayer); }

		// Starts the named state from its beginning at full weight; the others in its layer (or all) stop.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null)
			{
				Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!");
				return false;
			}
			foreach (AnimationState s in MyStates)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
					s.Halt();
			target.Start();
			target.weight = 1f;
			return true;
		}

		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			AnimationState target = this[animation];
			if (target == null) return;
			bool wasPlaying = target.enabled;
			foreach (AnimationState s in MyStates)
				if (s != target && (mode == PlayMode.StopAll || s.layer == target.layer))
					s.Halt();
			if (!wasPlaying) target.Start();
			target.weight = 1f;
		}
	}
}
