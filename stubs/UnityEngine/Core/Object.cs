// Stand-in for the Unity engine: Object (identity, destroyed-equals-null, Instantiate, Destroy, FindObjectsOfType).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Every new Object gets the next id and stays in a live table until it is destroyed, and a
	/// destroyed object compares equal to null. Destroy only queues the object, and the queue is
	/// emptied by ProcessDestroyQueue, which is called from outside this class. The finders skip
	/// destroyed objects, assets, detached components and anything on an inactive GameObject.
	/// </summary>
	public class Object
	{
		static int s_NextId = 1;
		static readonly SortedDictionary<int, Object> s_Live = new SortedDictionary<int, Object>();
		static readonly List<Object> s_DestroyQueue = new List<Object>();

		int m_InstanceId;
		internal bool m_Destroyed;
		string m_Name;

		public Object() { Register(); }

		void Register() { m_InstanceId = s_NextId++; s_Live[m_InstanceId] = this; }

		public virtual string name { get { return m_Name; } set { m_Name = value; } }

		public int GetInstanceID() { return m_InstanceId; }

		public override string ToString() { return (name ?? "") + " (" + GetType().FullName + ")"; }
		public override int GetHashCode() { return m_InstanceId; }
		public override bool Equals(object other) { Object o = other as Object; return o == this; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_Destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		internal static IEnumerable<Object> AllLiveObjects()
		{
			foreach (Object o in new List<Object>(s_Live.Values))
				if (!o.m_Destroyed && !IsAssetOrDetached(o)) yield return o;
		}

		static bool IsAssetOrDetached(Object o)
		{
			if (o is Component) { GameObject g = ((Component)o).m_GameObject; return ReferenceEquals(g, null) || g.IsAssetHierarchy; }
			return o is GameObject && ((GameObject)o).IsAssetHierarchy;
		}

		internal static IEnumerable<Object> AllObjectsIncludingAssets()
		{
			foreach (Object o in new List<Object>(s_Live.Values)) if (!o.m_Destroyed) yield return o;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in FindAll(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = FindAll(type);
			Array arr = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) arr.SetValue(found[i], i);
			return (Object[])arr;
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }

		static List<Object> FindAll(Type type)
		{
			List<Object> res = new List<Object>();
			foreach (Object o in AllLiveObjects())
			{
				if (!type.IsInstanceOfType(o)) continue;
				GameObject go = o as GameObject ?? (o is Component ? ((Component)o).m_GameObject : null);
				if (!ReferenceEquals(go, null) && !go.activeInHierarchy) continue;
				res.Add(o);
			}
			return res;
		}

		public static void Destroy(Object obj)
		{
			if (IsNull(obj) || s_DestroyQueue.Contains(obj)) return;
			s_DestroyQueue.Add(obj);
		}

		public static void DestroyImmediate(Object obj)
		{
			if (IsNull(obj)) return;
			obj.DestroyNow();
		}

		internal static void ProcessDestroyQueue()
		{
			while (s_DestroyQueue.Count > 0)
			{
				Object o = s_DestroyQueue[0];
				s_DestroyQueue.RemoveAt(0);
				if (!IsNull(o)) o.DestroyNow();
			}
		}

		internal virtual void DestroyNow() { MarkDestroyed(); }

		internal void MarkDestroyed() { m_Destroyed = true; s_Live.Remove(m_InstanceId); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (IsNull(go)) return;
			GameObject root = go.transform.root.gameObject;
			root.m_Scene = SceneManagement.SceneManager.DontDestroyScene;
		}

		public static Object Instantiate(Object original) { return DoInstantiate(original, false, Vector3.zero, Quaternion.identity); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return DoInstantiate(original, true, position, rotation); }

		static Object DoInstantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original is Component ? ((Component)original).gameObject : null);
			if (IsNull(srcGo))
			{
				// This is a shallow field copy, so lists, arrays and nested objects are shared
				// with the original, unlike Unity, which copies a ScriptableObject through its
				// serializer.
				Object copy = (Object)original.MemberwiseClone();
				copy.m_Destroyed = false;
				copy.Register();
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone;
			using (GameObject.SuspendActivation())
			{
				clone = ObjectCloner.Clone(srcGo, map);
				clone.name = srcGo.name + "(Clone)";
				clone.m_Scene = SceneManagement.SceneManager.ActiveSceneData;
				if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
			}
			GameObject.ActivateHierarchy(clone);
			return map[original];
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }

		internal static void ResetAll()
		{
			foreach (Object o in new List<Object>(s_Live.Values))
			{
				GameObject go = o as GameObject;
				if (!IsNull(go) && ReferenceEquals(go.transform.parent, null)) go.DestroyNow();
			}
			s_DestroyQueue.Clear();
			foreach (Object o in new List<Object>(s_Live.Values)) o.m_Destroyed = true;
			s_Live.Clear();
		}
	}
}
