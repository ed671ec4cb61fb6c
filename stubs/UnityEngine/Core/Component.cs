// Stand-in for the Unity engine: Component, Behaviour (enabled, OnEnable/OnDisable) and MonoBehaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return ReferenceEquals(m_GameObject, null) ? null : m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public override string name
		{
			get { return ReferenceEquals(m_GameObject, null) ? base.name : m_GameObject.name; }
			set { if (ReferenceEquals(m_GameObject, null)) base.name = value; else m_GameObject.name = value; }
		}

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return m_GameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return m_GameObject.GetComponentInParent<T>(); }

		internal override void DestroyNow()
		{
			// Destroying a Transform is silently ignored here, whereas Unity refuses it with an
			// error message.
			if (m_Destroyed || this is Transform) return;
			if (this is Behaviour) ((Behaviour)this).SendDisable();
			if (this is MonoBehaviour && ((MonoBehaviour)this).m_Awoken) Messages.Call((MonoBehaviour)this, "OnDestroy");
			if (!ReferenceEquals(m_GameObject, null)) m_GameObject.RemoveComponent(this);
			MarkDestroyed();
		}
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		internal bool m_Awoken;
		bool m_EnableSent;

		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; UpdateActivation(); }
		}

		internal void SetEnabledNoActivate(bool value) { m_Enabled = value; }

		internal void UpdateActivation()
		{
			GameObject go = m_GameObject;
			if (m_Destroyed || ReferenceEquals(go, null) || go.IsAssetHierarchy) return;
			bool active = go.activeInHierarchy;
			if (active && !m_Awoken)
			{
				m_Awoken = true;
				if (this is MonoBehaviour) Messages.Call((MonoBehaviour)this, "Awake");
				if (m_Destroyed || !go.activeInHierarchy) return;
			}
			bool want = go.activeInHierarchy && m_Enabled;
			if (want && !m_EnableSent) { m_EnableSent = true; if (this is MonoBehaviour) Messages.Call((MonoBehaviour)this, "OnEnable"); }
			else if (!want && m_EnableSent) SendDisable();
		}

		internal void SendDisable()
		{
			if (!m_EnableSent) return;
			m_EnableSent = false;
			if (this is MonoBehaviour) Messages.Call((MonoBehaviour)this, "OnDisable");
		}

		internal bool IsRunning { get { return m_EnableSent && !m_Destroyed; } }
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
		internal bool m_Started;

		internal static void RegisterBehaviour(MonoBehaviour b) { s_Behaviours.Add(b); }

		internal static List<MonoBehaviour> Snapshot()
		{
			s_Behaviours.RemoveAll(b => b.m_Destroyed);
			return new List<MonoBehaviour>(s_Behaviours);
		}

		internal static void ClearAll() { s_Behaviours.Clear(); }
	}
}
