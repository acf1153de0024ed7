// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (enabled state, Invoke, coroutines).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject == null ? null : m_GameObject.transform; } }
		public override string name
		{
			get { return m_GameObject == null ? base.name : m_GameObject.name; }
			set { if (m_GameObject != null) m_GameObject.name = value; }
		}
		/// <summary>
		/// A tag that is not defined just gives false in this stub, while Unity reports an error
		/// for it.
		/// </summary>
		public bool CompareTag(string tag) { return m_GameObject.tag == tag; }

		// Called once, right after the component was created on its object (before Awake).
		protected internal virtual void OnComponentAdded() { }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return m_GameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		public Renderer renderer { get { return m_GameObject.renderer; } }
		public Collider collider { get { return m_GameObject.collider; } }
		public AudioSource audio { get { return m_GameObject.audio; } }
		public Animation animation { get { return m_GameObject.animation; } }
		public Camera camera { get { return m_GameObject.camera; } }
		public Rigidbody rigidbody { get { return m_GameObject.rigidbody; } }

		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { m_GameObject.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options) { m_GameObject.BroadcastMessage(methodName, parameter, options); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { m_GameObject.SendMessageUpwards(methodName, options); }

		internal override void DestroyNow()
		{
			if (m_IsDestroyed) return;
			// Destroying a Transform here destroys its whole GameObject, while Unity does not
			// allow a Transform component to be destroyed on its own.
			if (this is Transform) { m_GameObject.DestroyNow(); return; }
			Behaviour b = this as Behaviour;
			if (b != null && b.enabled && m_GameObject.activeInHierarchy) UnityHost.CallDisable(b);
			if (this is MonoBehaviour && ((MonoBehaviour)this).m_Awoken) Messages.Call(this, "OnDestroy", null);
			m_IsDestroyed = true;
			m_GameObject.m_Components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (m_GameObject == null || m_IsDestroyed || !m_GameObject.activeInHierarchy) return;
				if (value) UnityHost.CallEnable(this); else UnityHost.CallDisable(this);
			}
		}
		// Engine components' own start-up when they come alive (playOnAwake, playAutomatically).
		protected internal virtual void OnEngineEnable() { }

		internal void SetEnabledSilently(bool value) { m_Enabled = value; }
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;
		internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
		internal readonly List<InvokeCall> m_Invokes = new List<InvokeCall>();

		public static void print(object message) { Debug.Log(message); }

		// Invoke
		public void Invoke(string methodName, float time) { m_Invokes.Add(new InvokeCall(methodName, Time.time + time, -1f)); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { m_Invokes.Add(new InvokeCall(methodName, Time.time + time, repeatRate)); }
		public void CancelInvoke(string methodName) { m_Invokes.RemoveAll(i => i.m_Method == methodName); }

		// Coroutines
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(this, routine, null);
			m_Coroutines.Add(co);
			co.Advance();
			return co;
		}
		public void StopAllCoroutines()
		{
			foreach (Coroutine co in m_Coroutines.ToArray()) co.Stop();
		}
	}

	internal class InvokeCall
	{
		public string m_Method;
		public float m_Time;
		public float m_Repeat;
		public InvokeCall(string method, float time, float repeat) { m_Method = method; m_Time = time; m_Repeat = repeat; }
	}
}
