// Stand-in for the Unity engine: UnityEngine.GameObject (name, tag, layer, active state, components, messages, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal static readonly List<GameObject> s_All = new List<GameObject>();

		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true;
		internal bool m_DontDestroyOnLoad;
		internal bool m_IsPrefab;       // an asset: outside the scene, its copies are scene objects
		Transform m_Transform;

		/// <summary>
		/// Any string can be assigned here, unlike Unity, where setting a tag that is not defined
		/// in the project's tag list raises an error.
		/// </summary>
		public string tag = "Untagged";
		public bool isStatic;
		/// <summary>
		/// Any int can be assigned here, unlike Unity, which accepts only layers 0 to 31 and logs
		/// an error for any other value.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			s_All.Add(this);
			m_Transform = (Transform)AddComponent(typeof(Transform));
			foreach (Type t in components) AddComponent(t);
		}

		// Used by Instantiate: the components are added by the cloner.
		internal GameObject(string name, bool bare)
		{
			this.name = name;
			s_All.Add(this);
			m_Transform = (Transform)AddComponentSilently(typeof(Transform));
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!m_ActiveSelf || m_IsDestroyed) return false;
				Transform p = m_Transform.parent;
				return p == null ? !m_IsPrefab : p.gameObject.activeInHierarchy;
			}
		}
		// Unity 4: the old property sets this object's own active state.
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			List<Behaviour> wasActive = ActiveBehavioursBelow();
			m_ActiveSelf = value;
			UnityHost.ActiveChanged(this, wasActive);
		}

		public void SetActiveRecursively(bool state)
		{
			List<Behaviour> wasActive = ActiveBehavioursBelow();
			SetSelfRecursively(state);
			UnityHost.ActiveChanged(this, wasActive);
		}
		void SetSelfRecursively(bool state)
		{
			m_ActiveSelf = state;
			foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.SetSelfRecursively(state);
		}

		internal List<Behaviour> ActiveBehavioursBelow()
		{
			List<Behaviour> list = new List<Behaviour>();
			if (activeInHierarchy) CollectBehaviours(list);
			return list;
		}
		internal void CollectBehaviours(List<Behaviour> list)
		{
			if (!m_ActiveSelf) return;
			foreach (Component c in m_Components) if (c is Behaviour) list.Add((Behaviour)c);
			foreach (Transform child in m_Transform.m_Children) child.gameObject.CollectBehaviours(list);
		}

		// Components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = UnityHost.FindType(className);
			if (t == null) { Debug.LogError("AddComponent: no script class named " + className); return null; }
			return AddComponent(t);
		}
		/// <summary>
		/// Each call adds a new component here, even a second Transform, unlike Unity, which logs
		/// an error instead of adding a second Transform to an object.
		/// </summary>
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			Component c = AddComponentSilently(componentType);
			UnityHost.ComponentAdded(c);
			return c;
		}
		internal Component AddComponentSilently(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			SerializedFields.CreateDefaults(c);
			m_Components.Add(c);
			c.OnComponentAdded();
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (!c.m_IsDestroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_IsDestroyed && c.GetType().Name == type) return c;
			return null;
		}
		public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
		public Component[] GetComponents(Type type)
		{
			return m_Components.Where(c => !c.m_IsDestroyed && type.IsInstanceOfType(c)).ToArray();
		}

		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type type)
		{
			if (!activeInHierarchy) return null;
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform child in m_Transform.m_Children)
			{
				c = child.gameObject.GetComponentInChildren(type);
				if (c != null) return c;
			}
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> list = new List<Component>();
			CollectInChildren(type, includeInactive, list);
			return list.ToArray();
		}
		void CollectInChildren(Type type, bool includeInactive, List<Component> list)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(GetComponents(type));
			foreach (Transform child in m_Transform.m_Children) child.gameObject.CollectInChildren(type, includeInactive, list);
		}

		// Unity 4 shortcuts
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Messages
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Messages.SendTo(this, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool received = Broadcast(methodName, parameter);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}
		bool Broadcast(string methodName, object parameter)
		{
			if (!activeInHierarchy) return false;
			bool received = Messages.SendTo(this, methodName, parameter, true);
			foreach (Transform child in m_Transform.m_Children.ToArray())
				received |= child.gameObject.Broadcast(methodName, parameter);
			return received;
		}
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { SendMessageUpwards(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = m_Transform; t != null; t = t.parent)
				received |= Messages.SendTo(t.gameObject, methodName, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
		}

		// Finding
		public static GameObject Find(string name)
		{
			if (name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				foreach (GameObject go in s_All)
				{
					if (go.m_IsDestroyed || go.transform.parent != null || go.name != parts[0] || !go.activeInHierarchy) continue;
					Transform t = parts.Length > 1 ? go.transform.Find(string.Join("/", parts, 1, parts.Length - 1)) : go.transform;
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				return null;
			}
			foreach (GameObject go in s_All)
				if (!go.m_IsDestroyed && go.name == name && go.activeInHierarchy) return go;
			return null;
		}

		internal override void DestroyNow()
		{
			if (m_IsDestroyed) return;
			List<Behaviour> wasActive = ActiveBehavioursBelow();
			foreach (Behaviour b in wasActive) if (b.enabled) UnityHost.CallDisable(b);
			DestroyTree();
			if (m_Transform.parent != null) m_Transform.parent.m_Children.Remove(m_Transform);
		}
		void DestroyTree()
		{
			foreach (Transform child in m_Transform.m_Children.ToArray()) child.gameObject.DestroyTree();
			foreach (Component c in m_Components.ToArray())
			{
				if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Messages.Call(c, "OnDestroy", null);
				c.m_IsDestroyed = true;
			}
			m_IsDestroyed = true;
			s_All.Remove(this);
		}
	}
}
