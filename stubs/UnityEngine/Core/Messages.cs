// Stand-in for the Unity engine: how Unity calls a script's message methods (by name, private or public, on the
// most derived declaration), runs coroutines, and fills the fields its serializer would create.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> s_Cache = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
		const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// The methods of this name: the most derived declaration of each parameter count.
		internal static MethodInfo[] Find(Type type, string name)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
			MethodInfo[] found;
			if (s_Cache.TryGetValue(key, out found)) return found;
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(kFlags))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod
						&& !list.Exists(x => x.GetParameters().Length == m.GetParameters().Length))
						list.Add(m);
			found = list.ToArray();
			s_Cache[key] = found;
			return found;
		}

		internal static bool Has(Component c, string name) { return Find(c.GetType(), name).Length > 0; }

		// Calls the method; an IEnumerator result on a MonoBehaviour is started as a coroutine.
		internal static object Call(Component target, string name, object value) { return Call(target, name, value, true); }
		internal static object Call(Component target, string name, object value, bool startCoroutine)
		{
			MethodInfo[] methods = Find(target.GetType(), name);
			if (methods.Length == 0) return null;
			MethodInfo m = methods[0];
			foreach (MethodInfo candidate in methods)
				if (candidate.GetParameters().Length == (value == null ? 0 : 1)) m = candidate;
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1) args = new object[] { Convert(value, ps[0].ParameterType) };
			object result;
			try
			{
				result = m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				UnityHost.ReportException(e.InnerException ?? e);
				return null;
			}
			IEnumerator routine = result as IEnumerator;
			if (startCoroutine && routine != null && target is MonoBehaviour)
				((MonoBehaviour)target).StartCoroutine(routine);
			return result;
		}

		static object Convert(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (value is IConvertible && (type.IsPrimitive || type.IsEnum))
				return type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type);
			return value;
		}

		// SendMessage: every script on the object with the method, enabled or not.
		internal static bool SendTo(GameObject go, string name, object value, bool all)
		{
			bool received = false;
			// This stub sends to the scripts whether or not the GameObject is active, while Unity
			// sends no message to an inactive object.
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c.m_IsDestroyed || !(c is MonoBehaviour) || !Has(c, name)) continue;
				received = true;
				Call(c, name, value);
			}
			return received;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float seconds) { m_Seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour m_Owner;
		internal readonly IEnumerator m_Routine;
		internal readonly string m_MethodName;
		internal bool m_Done;
		internal object m_Waiting;     // what the routine yielded last
		internal float m_ResumeTime;
		internal int m_YieldFrame;      // the frame it yielded on: null and WaitForSeconds go on in a later frame
		readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();

		internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			m_Owner = owner; m_Routine = routine; m_MethodName = methodName;
			m_Stack.Push(routine);
		}

		internal void Stop()
		{
			m_Done = true;
			m_Owner.m_Coroutines.Remove(this);
		}

		// Whether it may go on in the phase named (null = after Update, or the kind of yield).
		internal bool ReadyFor(Type phase)
		{
			if (m_Done) return false;
			object w = m_Waiting;
			if (w == null) return phase == null && Time.frameCount > m_YieldFrame;
			if (w is WaitForSeconds) return phase == null && Time.frameCount > m_YieldFrame && Time.time >= m_ResumeTime;
			if (w is WaitForEndOfFrame) return phase == typeof(WaitForEndOfFrame);
			if (w is WaitForFixedUpdate) return phase == typeof(WaitForFixedUpdate);
			if (w is Coroutine) return phase == null && ((Coroutine)w).m_Done;
			return phase == null;
		}

		internal void Advance()
		{
			while (!m_Done)
			{
				if (m_Owner.m_IsDestroyed) { Stop(); return; }
				IEnumerator top = m_Stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { UnityHost.ReportException(e); Stop(); return; }
				if (!more)
				{
					m_Stack.Pop();
					if (m_Stack.Count == 0) { Stop(); return; }
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator) { m_Stack.Push((IEnumerator)y); continue; }
				m_Waiting = y;
				m_YieldFrame = Time.frameCount;
				if (y is WaitForSeconds) m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
				return;
			}
		}
	}

	// Unity's serializer creates the serialized fields of a script: strings empty, lists and arrays empty,
	// [Serializable] classes constructed.
	internal static class SerializedFields
	{
		internal static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
			return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
		}

		internal static IEnumerable<FieldInfo> Fields(Type type)
		{
			for (Type t = type; t != null && t != typeof(object) && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerialized(f)) yield return f;
		}

		internal static void CreateDefaults(object target) { CreateDefaults(target, 0); }
		static void CreateDefaults(object target, int depth)
		{
			if (depth > 6) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				if (f.GetValue(target) != null) continue;
				object v = MakeDefault(f.FieldType, depth);
				if (v != null) f.SetValue(target, v);
			}
		}

		static object MakeDefault(Type t, int depth)
		{
			if (t == typeof(string)) return "";
			if (t.IsArray) return t.GetArrayRank() == 1 ? Array.CreateInstance(t.GetElementType(), 0) : null;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
			// A [Serializable] class with a parameterless constructor is created here even when
			// Unity's serializer skips its type, so a null Dictionary field gets an empty
			// dictionary in this stub, whereas Unity leaves it null.
			if (t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
			{
				object o = Activator.CreateInstance(t);
				CreateDefaults(o, depth + 1);
				return o;
			}
			return null;
		}
	}
}
