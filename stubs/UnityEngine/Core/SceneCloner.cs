// Stand-in for the Unity engine: Instantiate's copy of an object tree, with the components' field values copied
// as Unity's serializer copies them (references into the copied tree point at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class SceneCloner
	{
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			GameObject copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			Transform ot = original.transform, ct = copy.transform;
			ct.localPosition = ot.position; ct.localRotation = ot.rotation; ct.localScale = ot.localScale;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields((Component)pair.Key, (Component)pair.Value, map);
			// Messages as for new objects: Awake and OnEnable on what is active.
			List<Behaviour> list = new List<Behaviour>();
			copy.CollectBehaviours(list);
			foreach (Behaviour b in list) if (b.gameObject.activeInHierarchy) UnityHost.ComponentAdded(b);
			return copy;
		}

		static GameObject CopyTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.name, true);
			copy.m_ActiveSelf = original.m_ActiveSelf;
			copy.tag = original.tag;
			copy.layer = original.layer;
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.m_Components)
			{
				if (c is Transform || c.m_IsDestroyed) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.m_GameObject = copy;
				copy.m_Components.Add(cc);
				map[c] = cc;
			}
			Transform t = copy.transform;
			if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
			t.localPosition = original.transform.localPosition;
			t.localRotation = original.transform.localRotation;
			t.localScale = original.transform.localScale;
			foreach (Transform child in original.transform.m_Children)
				if (!child.m_IsDestroyed) CopyTree(child.gameObject, t, map);
			foreach (Component c in original.m_Components)
				if (!(c is Transform) && !c.m_IsDestroyed) ((Component)map[c]).OnComponentAdded();
			return copy;
		}

		const BindingFlags kFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Transform) return;
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(kFields))
				{
					if (f.IsStatic || f.IsLiteral) continue;
					if (engine) { if (!f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map)); continue; }
					if (!SerializedFields.IsSerialized(f)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
				}
			}
			Behaviour bf = from as Behaviour;
			if (bf != null) ((Behaviour)to).SetEnabledSilently(bf.enabled);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (o != null && map.TryGetValue(o, out mapped)) return mapped;
			return value;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null || depth > 7) return value;
			if (value is Object) return Remap(value, map);
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			if (value is Array)
			{
				Array a = (Array)value;
				// A multidimensional array gets a shallow clone here, unlike Unity, whose
				// serializer does not copy such arrays, so a Unity clone keeps the value its own
				// field starts with.
				if (a.Rank != 1) return a.Clone();
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
				return list;
			}
			if (t.IsSerializable && (t.IsClass || !(t.Namespace ?? "").StartsWith("UnityEngine", StringComparison.Ordinal)) && t.GetConstructor(Type.EmptyTypes) != null && !t.IsGenericType)
			{
				object copy = Activator.CreateInstance(t);
				// Fields of a nested serializable object that are not serialized still get the
				// original's values here, unlike Unity, whose copy leaves them at the values the
				// new object's constructor gives.
				for (Type b = t; b != null && b != typeof(object); b = b.BaseType)
					foreach (FieldInfo f in b.GetFields(kFields))
						if (!f.IsStatic && !f.IsLiteral && !f.IsInitOnly)
							f.SetValue(copy, SerializedFields.IsSerialized(f) ? CopyValue(f.GetValue(value), map, depth + 1) : f.GetValue(value));
				return copy;
			}
			return value;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			internal static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
