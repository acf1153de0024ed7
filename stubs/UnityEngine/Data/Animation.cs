// Stand-in for the Unity engine: UnityEngine.Animation, AnimationState, AnimationClip, AnimationEvent and their enums (keep clips and play states; a state's time runs with game time; nothing is posed).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode
	{
		Default = 0,
		Once = 1,
		Clamp = 1,
		Loop = 2,
		PingPong = 4,
		ClampForever = 8,
	}

	public enum PlayMode
	{
		StopSameLayer = 0,
		StopAll = 4,
	}

	public enum QueueMode
	{
		CompleteOthers = 0,
		PlayNow = 2,
	}

	public enum AnimationBlendMode
	{
		Blend = 0,
		Additive = 1,
	}

	public enum AnimationCullingType
	{
		AlwaysAnimate = 0,
		BasedOnRenderers = 1,
		BasedOnClipBounds = 2,
		BasedOnUserBounds = 3,
	}

	public sealed class AnimationEvent
	{
		public string stringParameter = "";
		public float floatParameter;
		public int intParameter;
		public Object objectReferenceParameter;
		public string functionName = "";
		public float time;
		public SendMessageOptions messageOptions = SendMessageOptions.RequireReceiver;
		internal AnimationState m_State;

		public AnimationState animationState { get { return m_State; } }
	}

	public sealed class AnimationClip : Object
	{
		private readonly List<AnimationEvent> m_Events = new List<AnimationEvent>();

		// Seconds; the asset holds it (the host sets it on the clips it makes).
		public float length;
		public float frameRate = 60f;
		public WrapMode wrapMode = WrapMode.Default;
		public Bounds localBounds;

		public AnimationEvent[] events
		{
			get { return m_Events.ToArray(); }
			set { m_Events.Clear(); if (value != null) m_Events.AddRange(value); }
		}

		public void AddEvent(AnimationEvent evt)
		{
			if (evt != null) m_Events.Add(evt);
		}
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

		public AnimationClip clip { get { return m_Clip; } }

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

		public float time
		{
			get
			{
				CheckEnd();
				float t = RawTime;
				WrapMode w = EffectiveWrap;
				if (w == WrapMode.ClampForever) return Mathf.Clamp(t, 0f, length);
				return t;
			}
			set
			{
				m_TimeAtMark = value;
				m_Mark = Now;
			}
		}

		public float normalizedTime
		{
			get { return length > 0f ? time / length : 0f; }
			set { time = value * length; }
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

		public float normalizedSpeed
		{
			get { return length > 0f ? m_Speed / length : 0f; }
			set { speed = value * length; }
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
		public bool animatePhysics;
		public AnimationCullingType cullingType = AnimationCullingType.AlwaysAnimate;
		public Bounds localBounds;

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

		public int GetClipCount() { return MyStates.Count; }

		public bool isPlaying
		{
			get
			{
				foreach (AnimationState s in MyStates)
					if (s.enabled) return true;
				return false;
			}
		}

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

		public void AddClip(AnimationClip clip, string newName, int firstFrame, int lastFrame) { AddClip(clip, newName); }

		public void RemoveClip(string clipName)
		{
			AnimationState s = Find(MyStates, clipName);
			if (s != null) MyStates.Remove(s);
		}

		public void RemoveClip(AnimationClip clip) { MyStates.RemoveAll(s => s.clip == clip); }

		public AnimationClip GetClip(string name)
		{
			AnimationState s = this[name];
			return s != null ? s.clip : null;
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

		// Fades are instant here: the target plays at full weight at once and the others stop.
		public void CrossFade(string animation) { CrossFade(animation, 0.3f, PlayMode.StopSameLayer); }

		public void CrossFade(string animation, float fadeLength) { CrossFade(animation, fadeLength, PlayMode.StopSameLayer); }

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

		public void Blend(string animation) { Blend(animation, 1f, 0.3f); }

		public void Blend(string animation, float targetWeight) { Blend(animation, targetWeight, 0.3f); }

		public void Blend(string animation, float targetWeight, float fadeLength)
		{
			AnimationState target = this[animation];
			if (target == null) return;
			if (!target.enabled) target.Start();
			target.weight = targetWeight;
		}

		public AnimationState PlayQueued(string animation) { return PlayQueued(animation, QueueMode.CompleteOthers, PlayMode.StopSameLayer); }

		public AnimationState PlayQueued(string animation, QueueMode queue) { return PlayQueued(animation, queue, PlayMode.StopSameLayer); }

		public AnimationState PlayQueued(string animation, QueueMode queue, PlayMode mode)
		{
			Play(animation, mode);
			return this[animation];
		}

		public void Stop()
		{
			foreach (AnimationState s in MyStates) s.Halt();
		}

		public void Stop(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.Halt();
		}

		public void Rewind()
		{
			foreach (AnimationState s in MyStates) s.time = 0f;
		}

		public void Rewind(string name)
		{
			AnimationState s = this[name];
			if (s != null) s.time = 0f;
		}

		public void Sample() { }

		public void SyncLayer(int layer) { }
	}
}
