// Stand-in for the Unity engine: UnityEngine.Object (names, Unity's == on destroyed objects, Destroy, Instantiate, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextID = 1;
		int m_InstanceID = s_NextID++;
		string m_ObjectName = "";
		internal bool m_IsDestroyed;

		public virtual string name
		{
			get { return m_ObjectName; }
			set { m_ObjectName = value; }
		}

		public int GetInstanceID() { return m_InstanceID; }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override int GetHashCode() { return m_InstanceID; }
		public override bool Equals(object other)
		{
			if (ReferenceEquals(other, null)) return IsNull(this);
			return ReferenceEquals(this, other);
		}

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_IsDestroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroyed at the end of the frame (or after t seconds), as Unity does.
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t)
		{
			if (IsNull(obj)) return;
			UnityHost.QueueDestroy(obj, Time.time + t);
		}
		public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }
		/// <summary>
		/// allowDestroyingAssets is ignored here and any object is destroyed, unlike Unity, which
		/// refuses to destroy an asset unless that argument is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		internal virtual void DestroyNow() { m_IsDestroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject;
			if (go == null && target is Component) go = ((Component)target).gameObject;
			if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original)
		{
			return Copy(original);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Copy(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : copy is Component ? ((Component)copy).transform : null;
			if (t != null) { t.position = position; t.rotation = rotation; }
			return copy;
		}
		static Object Copy(Object original)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject)
				return SceneCloner.Clone((GameObject)original);
			if (original is Component)
			{
				Component c = (Component)original;
				GameObject copy = SceneCloner.Clone(c.gameObject);
				int index = c.gameObject.m_Components.IndexOf(c);
				return copy.m_Components[index];
			}
			Object o = original.CloneAsset();
			o.name = original.name + "(Clone)";
			return o;
		}

		// Assets (meshes, materials...) are copied member by member; types with inner arrays may override.
		protected internal virtual Object CloneAsset()
		{
			Object o = (Object)MemberwiseClone();
			o.m_InstanceID = s_NextID++;
			return o;
		}

		public static Object FindObjectOfType(Type type)
		{
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.s_All.ToArray())
			{
				if (go.m_IsDestroyed || !go.activeInHierarchy) continue;
				if (type.IsAssignableFrom(typeof(GameObject))) { found.Add(go); continue; }
				foreach (Component c in go.m_Components)
					if (!c.m_IsDestroyed && type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] all = FindObjectsOfType(typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++) result[i] = (T)all[i];
			return result;
		}
	}
}
