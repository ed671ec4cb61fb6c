// Stand-in for the Unity engine: messages sent by name to MonoBehaviours (Awake, Update, OnTriggerEnter...).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Looks up a named method by reflection on the target's class and its bases below
	/// MonoBehaviour, caching it per type, name and argument count. If no method takes that many
	/// arguments, it falls back to a parameterless one, and exceptions thrown inside the method are
	/// logged rather than rethrown.
	/// </summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Cache = new Dictionary<(Type, string, int), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo Find(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			MethodInfo m;
			if (s_Cache.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(Flags))
					if (mi.Name == name && mi.GetParameters().Length == argc && !mi.IsGenericMethodDefinition) { m = mi; break; }
			}
			if (m == null && argc > 0) m = Find(type, name, 0);
			s_Cache[key] = m;
			return m;
		}

		internal static bool Call(MonoBehaviour target, string method, params object[] args)
		{
			MethodInfo m = Find(target.GetType(), method, args.Length);
			if (m == null) return false;
			try { m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			return true;
		}

		internal static bool Send(Component target, string method, params object[] args)
		{
			MonoBehaviour b = target as MonoBehaviour;
			if (b == null || !b.IsRunning) return false;
			return Call(b, method, args);
		}

		internal static void SendToGameObject(GameObject go, string method, params object[] args)
		{
			if (go == null || !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components.ToArray()) Send(c, method, args);
		}

		internal static void SendToAll(string method, params object[] args)
		{
			foreach (MonoBehaviour b in MonoBehaviour.Snapshot()) Send(b, method, args);
		}
	}
}
