// Stand-in for the Unity engine: the player loop. The host (the example, the tests) runs frames with a set step;
// Unity's messages are sent as Unity sends them, and Time follows the frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class UnityHost
	{
		static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();

		/// <summary>Builds the objects of a level when a script asks for it (Application.LoadLevel).</summary>
		public static Action<string> LevelLoader;
		/// <summary>Where Debug.Log writes; null keeps the log quiet.</summary>
		public static TextWriter Log;
		/// <summary>Exceptions thrown by scripts: Unity logs them and goes on.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static readonly List<string> Errors = new List<string>();
		/// <summary>The project's script execution order (a setting the host makes): a script type's number, 0 if it has
		/// none; lower numbers run first in each message of a frame, equal ones in the scene's order.</summary>
		public static readonly Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		/// <summary>Ends every object and starts a new play session with its data folder (Application.dataPath is folder/Assets).</summary>
		public static void Reset(string dataFolder)
		{
			foreach (GameObject go in GameObject.s_All.ToArray()) if (go.transform.parent == null) go.DestroyNow();
			GameObject.s_All.Clear();
			s_DestroyQueue.Clear();
			Exceptions.Clear();
			Errors.Clear();
			Application.Reset(dataFolder);
			Time.Reset();
			Input.Reset();
			Screen.Reset();
			EngineDataState.Reset();
		}

		/// <summary>A prefab, as the project's assets hold it: outside the scene (no messages, not found), kept across
		/// levels; Instantiate makes scene objects of it.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_IsPrefab = true;
			go.m_DontDestroyOnLoad = true;
			return go;
		}

		public static void Run(int frames, float deltaTime)
		{
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}

		public static void RunSeconds(float seconds, float deltaTime)
		{
			float end = Time.realtimeSinceStartup + seconds;
			while (Time.realtimeSinceStartup < end - 1e-5f) Step(deltaTime);
		}

		/// <summary>One frame: Start, FixedUpdate, physics, Update, invokes and coroutines, LateUpdate, end of frame.</summary>
		public static void Step(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.BeginFrame();
			foreach (MonoBehaviour b in Live())
				if (!b.m_Started && b.isActiveAndEnabled) { b.m_Started = true; Messages.Call(b, "Start", null); }
			foreach (MonoBehaviour b in Running()) if (b.isActiveAndEnabled) Messages.Call(b, "FixedUpdate", null);
			Physics.SimulateStep(Time.deltaTime);
			ResumeCoroutines(typeof(WaitForFixedUpdate));
			foreach (MonoBehaviour b in Running()) if (b.isActiveAndEnabled) Messages.Call(b, "Update", null);
			RunInvokes();
			ResumeCoroutines(null);
			foreach (MonoBehaviour b in Running()) if (b.isActiveAndEnabled) Messages.Call(b, "LateUpdate", null);
			ResumeCoroutines(typeof(WaitForEndOfFrame));
			Input.EndFrame();
			FlushDestroyQueue();
			Application.LoadPendingLevel();
		}

		// A pass's behaviours: those running when it begins; one enabled during the pass joins the next one.
		static List<MonoBehaviour> Running()
		{
			return Live().FindAll(b => b.m_Started && b.isActiveAndEnabled);
		}

		static List<MonoBehaviour> Live()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.m_IsDestroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour && !c.m_IsDestroyed) list.Add((MonoBehaviour)c);
			}
			if (ExecutionOrder.Count > 0)
				list = list.OrderBy(b => { int order; ExecutionOrder.TryGetValue(b.GetType(), out order); return order; }).ToList();
			return list;
		}

		static void RunInvokes()
		{
			foreach (MonoBehaviour b in Live())
			{
				foreach (InvokeCall call in b.m_Invokes.ToArray())
				{
					if (b.m_IsDestroyed || !b.m_Invokes.Contains(call) || Time.time < call.m_Time) continue;
					if (call.m_Repeat > 0f) call.m_Time += call.m_Repeat; else b.m_Invokes.Remove(call);
					Messages.Call(b, call.m_Method, null);
				}
			}
		}

		static void ResumeCoroutines(Type phase)
		{
			foreach (MonoBehaviour b in Live())
				foreach (Coroutine co in b.m_Coroutines.ToArray())
					if (!b.m_IsDestroyed && co.ReadyFor(phase)) co.Advance();
		}

		internal static void QueueDestroy(Object obj, float when)
		{
			s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, when));
		}

		static void FlushDestroyQueue()
		{
			foreach (KeyValuePair<Object, float> pair in s_DestroyQueue.ToArray())
			{
				if (pair.Value > Time.time) continue;
				s_DestroyQueue.Remove(pair);
				if (pair.Key) pair.Key.DestroyNow();
			}
		}

		// The level asked for: every object not kept by DontDestroyOnLoad ends, then the host builds the level.
		internal static void LoadLevel(string level)
		{
			foreach (GameObject go in GameObject.s_All.ToArray())
				if (!go.m_IsDestroyed && go.transform.parent == null && !go.m_DontDestroyOnLoad) go.DestroyNow();
			s_DestroyQueue.Clear();
			if (LevelLoader != null) LevelLoader(level);
			foreach (MonoBehaviour b in Live()) if (Messages.Has(b, "OnLevelWasLoaded")) Messages.Call(b, "OnLevelWasLoaded", Application.loadedLevel);
		}

		// Awake and OnEnable for a component added to an active object.
		internal static void ComponentAdded(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b != null && c.gameObject.activeInHierarchy) Wake(b);
		}

		// Awake once, then OnEnable if enabled: a behaviour that came alive.
		static void Wake(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb != null && !mb.m_Awoken) { mb.m_Awoken = true; Messages.Call(mb, "Awake", null); }
			if (b.enabled && !b.m_IsDestroyed && b.gameObject.activeInHierarchy) CallEnable(b);
		}

		internal static void CallEnable(Behaviour b)
		{
			MonoBehaviour mb = b as MonoBehaviour;
			if (mb == null) { b.OnEngineEnable(); return; }
			if (!mb.m_Awoken) { mb.m_Awoken = true; Messages.Call(mb, "Awake", null); }
			Messages.Call(mb, "OnEnable", null);
		}

		internal static void CallDisable(Behaviour b)
		{
			if (b is MonoBehaviour) Messages.Call(b, "OnDisable", null);
		}

		// After an object's active state (or parent) changed: Awake/OnEnable for what came alive, OnDisable for what went.
		internal static void ActiveChanged(GameObject go, List<Behaviour> wasActive)
		{
			List<Behaviour> isActive = go.ActiveBehavioursBelow();
			HashSet<Behaviour> now = new HashSet<Behaviour>(isActive), before = new HashSet<Behaviour>(wasActive);
			foreach (Behaviour b in wasActive)
			{
				if (now.Contains(b)) continue;
				if (b.enabled) CallDisable(b);
				if (b is MonoBehaviour) ((MonoBehaviour)b).StopAllCoroutines();
			}
			foreach (Behaviour b in isActive)
				if (!before.Contains(b) && !b.m_IsDestroyed) Wake(b);
		}

		internal static void ReportException(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogException(e);
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name, false) ?? a.GetType("UnityEngine." + name, false);   // engine classes by their short name too
				if (t != null && typeof(Component).IsAssignableFrom(t)) return t;
			}
			return null;
		}
	}
}
