// Stand-in for UFPS: vp_Timer (calls a method after a delay, on the engine's frames; cancellable).
using System.Collections.Generic;
using UnityEngine;

public class vp_Timer
{
	public delegate void Callback();

	/// <summary>
	/// a handle to a running timer: Cancel stops it, Active says whether it is still waiting.
	/// </summary>
	public class Handle
	{
		internal vp_Timer m_Timer;

		public bool Active { get { return m_Timer != null && m_Timer.Active; } }

		public void Cancel()
		{
			if (m_Timer != null)
				m_Timer.Cancel();
		}
	}

	private static readonly List<vp_Timer> s_Pending = new List<vp_Timer>();
	private static Driver s_Driver;

	private Callback m_Callback;
	private float m_DueTime;
	private bool m_Cancelled;
	private bool m_Done;

	public bool Active { get { return !m_Cancelled && !m_Done; } }

	/// <summary>
	/// runs 'callback' once, 'delay' seconds from now (on the first frame at or after that time).
	/// </summary>
	public static vp_Timer In(float delay, Callback callback, Handle timerHandle = null)
	{
		vp_Timer timer = new vp_Timer();
		timer.m_Callback = callback;
		timer.m_DueTime = Time.time + Mathf.Max(0.0f, delay);
		if (timerHandle != null)
		{
			timerHandle.Cancel();
			timerHandle.m_Timer = timer;
		}
		s_Pending.Add(timer);
		EnsureDriver();
		return timer;
	}

	public void Cancel()
	{
		m_Cancelled = true;
		s_Pending.Remove(this);
	}

	private static void EnsureDriver()
	{
		if (s_Driver != null)
			return;
		GameObject host = new GameObject("vp_Timers");
		Object.DontDestroyOnLoad(host);
		s_Driver = host.AddComponent<Driver>();
	}

	/// <summary>
	/// runs every timer whose time has come. timers added by a callback wait for a later frame.
	/// </summary>
	private static void Tick()
	{
		float now = Time.time;
		vp_Timer[] due = s_Pending.FindAll(t => t.m_DueTime <= now).ToArray();
		foreach (vp_Timer timer in due)
		{
			if (timer.m_Cancelled)
				continue;
			s_Pending.Remove(timer);
			timer.m_Done = true;
			if (timer.m_Callback == null)
				continue;
			try
			{
				timer.m_Callback();
			}
			catch (System.Exception e)
			{
				Debug.LogError("vp_Timer callback failed: " + e);
			}
		}
	}

	/// <summary>
	/// the hidden component that drives the timers on the engine's Update.
	/// </summary>
	private class Driver : MonoBehaviour
	{
		void Update()
		{
			if (s_Driver == this)
				Tick();
		}

		void OnDestroy()
		{
			if (s_Driver == this)
				s_Driver = null;
		}
	}
}
