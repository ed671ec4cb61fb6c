using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Owns the game's managers and drives their hooks from the engine's frame loop. It lives on its
/// own GameObject that survives scene loads and is created on first use of Instance. Managers are
/// called in the order they were added.
/// </summary>
public class CDralaviaMasterManager : MonoBehaviour
{
	private static CDralaviaMasterManager s_Instance;

	private List<CDralaviaManagerBase> m_Managers = new List<CDralaviaManagerBase>();

	public static CDralaviaMasterManager Instance
	{
		get
		{
			// A destroyed instance compares equal to null, so a new one is made then.
			if (s_Instance == null)
			{
				GameObject go = new GameObject("CDralaviaMasterManager");
				DontDestroyOnLoad(go);
				s_Instance = go.AddComponent<CDralaviaMasterManager>();
			}
			return s_Instance;
		}
	}

	/// <summary>
	/// Creates a manager, names it, adds it after the others and calls its OnAddManager.
	/// </summary>
	public T AddManager<T>(string _Name) where T : CDralaviaManagerBase, new()
	{
		T manager = new T();
		manager.Name = _Name;
		m_Managers.Add(manager);
		manager.OnAddManager();
		return manager;
	}

	/// <summary>
	/// The first manager of type T, or null when there is none.
	/// </summary>
	public T Get<T>() where T : CDralaviaManagerBase
	{
		foreach (CDralaviaManagerBase manager in m_Managers)
		{
			T result = manager as T;
			if (result != null)
				return result;
		}
		return null;
	}

	/// <summary>
	/// Removes the manager of that name and calls its OnRemoveManager; an unknown name does nothing.
	/// </summary>
	public void RemoveManager(string _Name)
	{
		CDralaviaManagerBase manager = m_Managers.Find(m => m.Name == _Name);
		if (manager != null)
		{
			m_Managers.Remove(manager);
			manager.OnRemoveManager();
		}
	}

	/// <summary>
	/// Removes every manager, the last added first.
	/// </summary>
	public void DestroyAllManagers()
	{
		while (m_Managers.Count > 0)
		{
			CDralaviaManagerBase manager = m_Managers[m_Managers.Count - 1];
			m_Managers.RemoveAt(m_Managers.Count - 1);
			manager.OnRemoveManager();
		}
	}

	private void Awake()
	{
		if (s_Instance == null)
			s_Instance = this;
	}

	// Hooks run on a copy of the list, so a manager may add or remove managers from its hook.
	private void Update()
	{
		float deltaTime = Time.deltaTime;
		foreach (CDralaviaManagerBase manager in m_Managers.ToArray())
			manager.OnUpdateManager(deltaTime);
	}

	/// <summary>
	/// After every manager's late update, each is told that it may load a level now.
	/// </summary>
	private void LateUpdate()
	{
		foreach (CDralaviaManagerBase manager in m_Managers.ToArray())
			manager.OnLateUpdateManager();
		foreach (CDralaviaManagerBase manager in m_Managers.ToArray())
			manager.OnNotifyLoadLevelAllowed();
	}

	private void OnApplicationPause(bool _Paused)
	{
		foreach (CDralaviaManagerBase manager in m_Managers.ToArray())
		{
			if (_Paused)
				manager.OnResignActive();
			else
				manager.OnBecomeActive();
		}
	}

	private void OnApplicationQuit()
	{
		foreach (CDralaviaManagerBase manager in m_Managers.ToArray())
			manager.OnApplicationQuit();
	}
}
