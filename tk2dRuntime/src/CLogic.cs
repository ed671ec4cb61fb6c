using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// A unit of game flow run by CLogicManager. OnLoad loads the scene named Scene additively, so the
/// CGuiScreens in it can register with the logic; RemoveScene unloads it again.
/// </summary>
public class CLogic
{
	/// <summary>
	/// Set by CLogicManager just before OnStart.
	/// </summary>
	public bool m_bStarted = false;

	/// <summary>
	/// A logic can only be removed once its screens are initialised. Only CLogicGui waits for its
	/// screens; every other logic counts as initialised.
	/// </summary>
	public bool m_bScreenInit = true;

	/// <summary>
	/// When set, removing this logic leaves the logics above it in place.
	/// </summary>
	public bool m_bOnlyDirectRemove = false;

	private string m_Scene;
	private string m_Identifier;

	private CDralaviaEventDispatcher m_EventDispatcher;

	public CLogic()
	{
		m_EventDispatcher = new CDralaviaEventDispatcher(this);
	}

	public string Scene
	{
		get { return m_Scene; }
		set { m_Scene = value; }
	}

	public string Identifier
	{
		get { return m_Identifier; }
	}

	public void AddDralaviaEventListener(IDralaviaEventListener aEventListener)
	{
		m_EventDispatcher.AddDralaviaEventListener(aEventListener);
	}

	public void RemoveDralaviaEventListener(IDralaviaEventListener aEventListener)
	{
		m_EventDispatcher.RemoveDralaviaEventListener(aEventListener);
	}

	/// <summary>
	/// Called right after the logic was queued by CLogicManager.AddLogic.
	/// </summary>
	public virtual void OnPostConstruct()
	{
	}

	public virtual void OnParams(CLogicParams _Params)
	{
		if (_Params != null)
		{
			m_Identifier = _Params.m_Identifier;
		}
	}

	public virtual void OnLoad()
	{
		if (!string.IsNullOrEmpty(m_Scene))
		{
			SceneManager.LoadScene(m_Scene, LoadSceneMode.Additive);
		}
	}

	public virtual void OnStart()
	{
	}

	public virtual void OnUpdate()
	{
	}

	public virtual void PostUpdate()
	{
	}

	public virtual void OnEnd()
	{
	}

	public virtual CLogicResult OnRemove()
	{
		return null;
	}

	public virtual void OnChildLogicRemoved(CLogicResult _Result)
	{
	}

	/// <summary>
	/// Unloads the scene named Scene, if it is loaded.
	/// </summary>
	public virtual void RemoveScene()
	{
		if (!string.IsNullOrEmpty(m_Scene) && SceneManager.GetSceneByName(m_Scene).isLoaded)
		{
			SceneManager.UnloadScene(m_Scene);
		}
	}

	protected static Object FindObjectOfType(Type _Type)
	{
		return Object.FindObjectOfType(_Type);
	}

	protected static T FindObjectOfType<T>() where T : Object
	{
		return Object.FindObjectOfType<T>();
	}

	protected static T[] FindObjectsOfType<T>() where T : Object
	{
		return Object.FindObjectsOfType<T>();
	}
}
