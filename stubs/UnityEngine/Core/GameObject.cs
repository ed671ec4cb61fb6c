// Stand-in for the Unity engine: GameObject (components, activation, tags, layers, lookup by name, path and tag).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		readonly Transform m_Transform;
		bool m_ActiveSelf = true;
		internal bool m_IsAsset;
		internal SceneData m_Scene;
		string m_Tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			m_Transform = new Transform();
			Attach(m_Transform);
			m_Scene = SceneManager.ActiveSceneData;
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>
		/// Accepts any string here, with null giving "Untagged", while Unity throws for a tag that
		/// is not defined in the project.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
		/// <summary>
		/// A layer outside 0 to 31 is kept as given here, while Unity rejects it with an error.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				if (m_Destroyed || !m_ActiveSelf) return false;
				Transform p = m_Transform.parent;
				return ReferenceEquals(p, null) || p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			ActivateHierarchy(this);
		}

		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActiveRecursively(bool state)
		{
			using (SuspendActivation()) SetSelfRecursive(this, state);
			ActivateHierarchy(this);
		}

		static void SetSelfRecursive(GameObject go, bool state)
		{
			go.m_ActiveSelf = state;
			foreach (Transform c in go.m_Transform.Children()) SetSelfRecursive(c.gameObject, state);
		}

		// activation: Awake / OnEnable / OnDisable follow the active state, as Unity sends them
		static int s_Suspend;
		sealed class Suspender : IDisposable { public void Dispose() { s_Suspend--; } }
		internal static IDisposable SuspendActivation() { s_Suspend++; return new Suspender(); }

		internal static void ActivateHierarchy(GameObject root)
		{
			if (s_Suspend > 0 || ReferenceEquals(root, null) || root.m_Destroyed) return;
			List<Behaviour> list = new List<Behaviour>();
			CollectBehaviours(root, list);
			foreach (Behaviour b in list) b.UpdateActivation();
		}

		static void CollectBehaviours(GameObject go, List<Behaviour> list)
		{
			foreach (Component c in go.m_Components) if (c is Behaviour) list.Add((Behaviour)c);
			foreach (Transform t in go.m_Transform.Children()) CollectBehaviours(t.gameObject, list);
		}

		internal bool IsAssetHierarchy { get { return m_Transform.root.gameObject.m_IsAsset; } }

		// components
		void Attach(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
		}

		internal Component AddComponentNoActivate(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.Required) == null) AddComponentNoActivate(r.Required);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (c is MonoBehaviour) MonoBehaviour.RegisterBehaviour((MonoBehaviour)c);
			return c;
		}

		public Component AddComponent(Type componentType)
		{
			Component c = AddComponentNoActivate(componentType);
			if (c is Behaviour && s_Suspend == 0) ((Behaviour)c).UpdateActivation();
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		internal void RemoveComponent(Component c) { m_Components.Remove(c); }

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components) if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_Components)
				if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> res = new List<T>();
			foreach (Component c in m_Components) if (!c.m_Destroyed && c is T) res.Add((T)(object)c);
			return res.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			T[] all = GetComponentsInChildren<T>();
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> res = new List<T>();
			CollectInChildren(this, includeInactive, res);
			return res.ToArray();
		}

		static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> res)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.m_Components) if (!c.m_Destroyed && c is T) res.Add((T)(object)c);
			foreach (Transform t in go.m_Transform.Children()) CollectInChildren(t.gameObject, includeInactive, res);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; !ReferenceEquals(t, null); t = t.parent)
			{
				if (!t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.m_Components) if (!c.m_Destroyed && c is T) return (T)(object)c;
			}
			return default(T);
		}

		// destruction
		internal override void DestroyNow()
		{
			if (m_Destroyed) return;
			Transform p = m_Transform.parent;
			List<GameObject> all = new List<GameObject>();
			CollectHierarchy(this, all);
			foreach (GameObject go in all)
				foreach (Component c in go.m_Components.ToArray())
					if (c is Behaviour) ((Behaviour)c).SendDisable();
			foreach (GameObject go in all)
				foreach (Component c in go.m_Components.ToArray())
					if (c is MonoBehaviour && ((MonoBehaviour)c).m_Awoken) Messages.Call((MonoBehaviour)c, "OnDestroy");
			if (!ReferenceEquals(p, null)) p.RemoveChild(m_Transform);
			foreach (GameObject go in all)
			{
				foreach (Component c in go.m_Components) c.MarkDestroyed();
				go.MarkDestroyed();
			}
		}

		static void CollectHierarchy(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform t in go.m_Transform.Children()) CollectHierarchy(t.gameObject, all);
		}

		// lookup
		internal static IEnumerable<GameObject> SceneRoots()
		{
			foreach (Object o in AllLiveObjects())
			{
				GameObject go = o as GameObject;
				if (!ReferenceEquals(go, null) && !go.m_IsAsset && ReferenceEquals(go.m_Transform.parent, null)) yield return go;
			}
		}

		static IEnumerable<GameObject> ActiveSceneObjects()
		{
			foreach (Object o in AllLiveObjects())
			{
				GameObject go = o as GameObject;
				if (!ReferenceEquals(go, null) && !go.IsAssetHierarchy && go.activeInHierarchy) yield return go;
			}
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in ActiveSceneObjects())
			{
				Transform t = go.m_Transform;
				int i = parts.Length - 1;
				while (i >= 0 && !ReferenceEquals(t, null) && t.gameObject.name == parts[i]) { t = t.parent; i--; }
				if (i < 0 && (!rooted || ReferenceEquals(t, null))) return go;
			}
			return null;
		}

		/// <summary>
		/// An undefined tag just yields an empty array here, unlike Unity, which throws for a tag
		/// not defined in the project.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> res = new List<GameObject>();
			foreach (GameObject go in ActiveSceneObjects()) if (go.m_Tag == tag) res.Add(go);
			return res.ToArray();
		}
	}
}
