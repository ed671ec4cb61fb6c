/*
 * Generic data object that links saved data to a live Unity object, storing the scene name and
 * slash path of its GameObject so the link can be rebuilt. Assigning Object or GameObject records
 * that path and caches the 2D and 3D colliders. OnSceneChanged calls TryFetchObject, which walks
 * the stored path through loaded scenes and reassigns GameObject. SystemEnabled and Enabled must
 * both be true for the object to be active and collidable. CheckHit uses that state to test rays,
 * and NotifyHit forwards hits to a linked quest task and the HUD.
 */
using System;
using LanviVia;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class CSceneObject<T> : CDataObject where T : UnityEngine.Object
{
	[NonSerialized]
	private GameObject m_GameObject;

	[NonSerialized]
	protected bool m_bSysEnabled;

	[NonSerialized]
	protected Collider m_colBox3D;

	[NonSerialized]
	private Collider2D m_colBox2D;

	[SerializeField]
	private string m_PathInHierarchy;

	[SerializeField]
	private string m_SceneFileName;

	[NonSerialized]
	private string m_Name;

	[NonSerialized]
	private CQuestTaskBase m_LinkedQuestTask;

	[NonSerialized]
	private T m_Object = default(T);

	[NonSerialized]
	protected bool m_bEnabled = true;

	[SerializeField]
	private int m_iHudCollectImageId = -1;

	[SerializeField]
	public int m_ParentLocationUid = -1;

	/// <summary>
	/// Setting both flags false deactivates the current GameObject and disables its colliders
	/// before the references are dropped; the last SetCollisionEnabled then finds no colliders to
	/// change.
	/// </summary>
	public virtual void Reset()
	{
		SystemEnabled = false;
		Enabled = false;
		m_LinkedQuestTask = null;
		m_colBox3D = null;
		m_colBox2D = null;
		m_GameObject = null;
		m_Object = default(T);
		m_Name = null;
		SetCollisionEnabled(true);
	}

	public CLocationBase GetParentLocation()
	{
		return CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(m_ParentLocationUid);
	}

	/// <summary>
	/// Returns an empty string rather than null when the UID resolves to no location.
	/// </summary>
	public string GetParentLocationName()
	{
		CLocationBase location = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(m_ParentLocationUid);
		if (location != null)
		{
			return location.m_LocationName;
		}
		return "";
	}

	public int ParentLocationUID
	{
		get
		{
			return m_ParentLocationUid;
		}
		set
		{
			m_ParentLocationUid = value;
		}
	}

	public string HierarchyPathOfObject
	{
		get
		{
			return m_PathInHierarchy;
		}
	}

	public string SceneFileNameOfObject
	{
		get
		{
			return m_SceneFileName;
		}
	}

	/// <summary>
	/// Takes the last non-empty segment of the hierarchy path and caches it; e.g. "/Root/Door"
	/// gives "Door". Only Reset clears the cache, so a new path or ClearObject keeps the old name.
	/// </summary>
	public string Name
	{
		get
		{
			if (!string.IsNullOrEmpty(m_Name))
			{
				return m_Name;
			}
			if (string.IsNullOrEmpty(m_PathInHierarchy))
			{
				return "";
			}
			string[] pathParts = m_PathInHierarchy.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (pathParts.Length > 0)
			{
				m_Name = pathParts[pathParts.Length - 1];
			}
			if (string.IsNullOrEmpty(m_Name))
			{
				return "";
			}
			return m_Name;
		}
	}

	/// <summary>
	/// Null, the default value and the object already held are ignored, and only Components are
	/// accepted; their GameObject, path, scene name and colliders are recorded before
	/// NotifyObjectSetup runs.
	/// </summary>
	public T Object
	{
		get
		{
			return m_Object;
		}
		set
		{
			if (value == null)
			{
				return;
			}
			T defaultValue = default(T);
			if (!value.Equals(defaultValue) && !value.Equals(m_Object))
			{
				Component component = value as Component;
				if (component != null)
				{
					m_Object = value;
					m_GameObject = component.gameObject;
					if (m_GameObject == null)
					{
						m_Object = default(T);
						m_colBox3D = null;
						m_colBox2D = null;
					}
					else
					{
						m_PathInHierarchy = GetGameObjectPath(m_GameObject, out m_SceneFileName);
						m_colBox3D = m_GameObject.GetComponent<Collider>();
						m_colBox2D = m_GameObject.GetComponent<Collider2D>();
						if (m_colBox2D != null)
						{
							Vector3 size = m_colBox2D.bounds.size;
							size.x *= m_GameObject.transform.localScale.x;
							size.y *= m_GameObject.transform.localScale.y;
							if (size.x < 60f)
							{
								size.x = 60f / m_GameObject.transform.localScale.x;
							}
							if (size.y < 60f)
							{
								size.y = 60f / m_GameObject.transform.localScale.y;
							}
						}
						NotifyObjectSetup();
					}
				}
			}
		}
	}

	/// <summary>
	/// Hook for subclasses; it runs only after the path and colliders are set.
	/// </summary>
	public virtual void NotifyObjectSetup()
	{
	}

	/// <summary>
	/// Looks up a component of type T when T is a Component type, otherwise the first Component,
	/// and routes it through Object; null or no match leaves the link unchanged.
	/// </summary>
	public GameObject GameObject
	{
		get
		{
			return m_GameObject;
		}
		set
		{
			if (value != null)
			{
				T component = value.GetComponent(typeof(Component).IsAssignableFrom(typeof(T)) ? typeof(T) : typeof(Component)) as T;
				if (component != null)
				{
					Object = component;
				}
			}
		}
	}

	/// <summary>
	/// Prepends each ancestor's name, e.g. "/Level/Props/Chest", then finds the loaded scene whose
	/// roots include the topmost ancestor; the out name stays null if none does.
	/// </summary>
	private static string GetGameObjectPath(GameObject obj, out string _sceneFileName)
	{
		string path = "/" + obj.name;
		_sceneFileName = null;
		GameObject current = obj;
		while (current.transform.parent != null)
		{
			current = current.transform.parent.gameObject;
			path = "/" + current.name + path;
		}
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene sceneAt = SceneManager.GetSceneAt(i);
			GameObject[] rootGameObjects = sceneAt.GetRootGameObjects();
			foreach (GameObject rootObject in rootGameObjects)
			{
				if (rootObject == current && !string.IsNullOrEmpty(sceneAt.name))
				{
					_sceneFileName = sceneAt.name;
				}
			}
		}
		return path;
	}

	/// <summary>
	/// Needs both names. Only scenes with a matching name are searched. The first non-empty segment
	/// must match a root's name, and each later segment picks a direct child by name. Roots with
	/// equal names are tried until one resolves the whole path. An unloaded scene returns null
	/// without the error log.
	/// </summary>
	protected static GameObject TryFecthObject(string _sceneFile, string _hierarchyPath)
	{
		if (string.IsNullOrEmpty(_sceneFile))
		{
			if (string.IsNullOrEmpty(_hierarchyPath))
			{
				CDralaviaDebug.LogWarning("Cant Fecht Object while PathInHierarchy is NULL.");
				return null;
			}
			CDralaviaDebug.LogWarning("Cant Fecht Object " + _hierarchyPath + " while Scene is NULL.");
			return null;
		}
		if (string.IsNullOrEmpty(_hierarchyPath))
		{
			CDralaviaDebug.LogWarning("Cant Fecht Object while PathInHierarchy is NULL.");
			return null;
		}
		GameObject result = null;
		bool sceneFound = false;
		for (int i = 0; i < SceneManager.sceneCount; i++)
		{
			Scene sceneAt = SceneManager.GetSceneAt(i);
			if (sceneAt.name != _sceneFile)
			{
				continue;
			}
			sceneFound = true;
			string[] pathParts = _hierarchyPath.Split('/');
			string rootName = null;
			int rootIndex = -1;
			for (int j = 0; j < pathParts.Length && rootName == null; j++)
			{
				if (!string.IsNullOrEmpty(pathParts[j]))
				{
					rootName = pathParts[j];
					rootIndex = j;
				}
			}
			if (rootName == null)
			{
				continue;
			}
			GameObject[] rootGameObjects = sceneAt.GetRootGameObjects();
			foreach (GameObject rootObject in rootGameObjects)
			{
				if (rootObject.name != rootName)
				{
					continue;
				}
				GameObject current = rootObject;
				for (int k = rootIndex + 1; k < pathParts.Length; k++)
				{
					if (!string.IsNullOrEmpty(pathParts[k]) && current != null)
					{
						current = SearchObjectInChilds(current, pathParts[k]);
					}
				}
				if (current != null)
				{
					result = current;
					break;
				}
			}
		}
		if (!sceneFound)
		{
			return null;
		}
		if (result == null)
		{
			CDralaviaDebug.LogError("Scene Object " + _hierarchyPath + " in Scene " + _sceneFile + " not Found.");
		}
		return result;
	}

	/// <summary>
	/// Checks direct children in order, so among duplicate names the first is taken.
	/// </summary>
	private static GameObject SearchObjectInChilds(GameObject _parent, string _name)
	{
		if (_parent == null || string.IsNullOrEmpty(_name))
		{
			return null;
		}
		GameObject child = null;
		for (int i = 0; i < _parent.transform.childCount; i++)
		{
			child = _parent.transform.GetChild(i).gameObject;
			if (child != null && child.name == _name)
			{
				return child;
			}
		}
		return null;
	}

	/// <summary>
	/// Logs and returns null when the object is found but lacks a TBehaviour; a missing object
	/// passes through as null.
	/// </summary>
	protected static GameObject TryFecthObject<TBehaviour>(string _sceneFile, string _hierarchyPath) where TBehaviour : Behaviour
	{
		GameObject gameObject = TryFecthObject(_sceneFile, _hierarchyPath);
		if (gameObject != null)
		{
			TBehaviour component = gameObject.GetComponent<TBehaviour>();
			if (component == null)
			{
				CDralaviaDebug.LogError("Scene Object " + _hierarchyPath + " in Scene " + _sceneFile + " has not the required Component " + typeof(TBehaviour).Name);
				return null;
			}
		}
		return gameObject;
	}

	/// <summary>
	/// Assigning through the GameObject setter means a failed fetch returning null keeps the
	/// previous link.
	/// </summary>
	protected virtual void TryFetchObject()
	{
		GameObject = TryFecthObject(SceneFileNameOfObject, HierarchyPathOfObject);
	}

	/// <summary>
	/// Drops the live link and the stored path and scene, so OnSceneChanged can no longer refetch
	/// it; colliders and the cached name are kept.
	/// </summary>
	public virtual void ClearObject()
	{
		m_Object = default(T);
		m_GameObject = null;
		m_PathInHierarchy = null;
		m_SceneFileName = null;
	}

	public override void OnSceneChanged()
	{
		base.OnSceneChanged();
		TryFetchObject();
	}

	/// <summary>
	/// Each setter re-applies the combined IsEnabled state, so the GameObject and colliders follow
	/// whichever flag changed.
	/// </summary>
	public virtual bool SystemEnabled
	{
		get
		{
			return m_bSysEnabled;
		}
		set
		{
			m_bSysEnabled = value;
			UpdateEnabled(IsEnabled);
		}
	}

	public virtual bool Enabled
	{
		get
		{
			return m_bEnabled;
		}
		set
		{
			m_bEnabled = value;
			UpdateEnabled(IsEnabled);
		}
	}

	public virtual bool IsEnabled
	{
		get
		{
			return SystemEnabled && Enabled;
		}
	}

	/// <summary>
	/// True if at least one cached collider is enabled; false when neither exists.
	/// </summary>
	public virtual bool IsCollisionEnabled
	{
		get
		{
			bool collisionEnabled = false;
			if (m_colBox2D != null)
			{
				collisionEnabled |= m_colBox2D.enabled;
			}
			if (m_colBox3D != null)
			{
				collisionEnabled |= m_colBox3D.enabled;
			}
			return collisionEnabled;
		}
	}

	protected virtual void UpdateEnabled(bool _bEnabled)
	{
		// SetActive is called only when the state differs, but collisions are set every time.
		if (m_GameObject != null && m_GameObject.activeSelf != _bEnabled)
		{
			m_GameObject.SetActive(_bEnabled);
		}
		SetCollisionEnabled(_bEnabled);
	}

	public virtual void SetCollisionEnabled(bool _bEnable)
	{
		if (m_colBox3D != null)
		{
			m_colBox3D.enabled = _bEnable;
		}
		if (m_colBox2D != null)
		{
			m_colBox2D.enabled = _bEnable;
		}
	}

	public virtual CQuestTaskBase LinkedQuestTask
	{
		get
		{
			return m_LinkedQuestTask;
		}
		set
		{
			m_LinkedQuestTask = value;
		}
	}

	/// <summary>
	/// Needs a linked, enabled object with a collider. The 2D collider is tested by its bounds box
	/// against the unbounded ray, and the 3D collider by a raycast up to 10000 units.
	/// </summary>
	public bool CheckHit(ref Ray pRay)
	{
		if (GameObject == null || !IsEnabled)
		{
			return false;
		}
		if (m_colBox3D == null && m_colBox2D == null)
		{
			return false;
		}
		if (m_colBox2D != null && m_colBox2D.bounds.IntersectRay(pRay))
		{
			return true;
		}
		RaycastHit hitInfo;
		if (m_colBox3D != null && m_colBox3D.Raycast(pRay, out hitInfo, 10000f))
		{
			return true;
		}
		return false;
	}

	public virtual int HudCollectImageId
	{
		get
		{
			return m_iHudCollectImageId;
		}
		set
		{
			m_iHudCollectImageId = value;
		}
	}

	public virtual void NotifyHit()
	{
		if (LinkedQuestTask != null)
		{
			LinkedQuestTask.NotifyHit();
		}
		// The HUD is told only for a non-negative image id, and its help target is then reset to
		// -1.
		if (m_iHudCollectImageId >= 0 && CGameManager.Instance != null && CGameManager.Instance.GetHudBasic() != null)
		{
			CGameManager.Instance.GetHudBasic().NotifyCollectItem(m_iHudCollectImageId);
			CGameManager.Instance.GetHudBasic().HelpCollectUID = -1;
		}
	}
}
