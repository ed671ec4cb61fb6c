using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// CDataLinkedObject represents a class that can hold a couple of linked objects through their datahandler uid.
/// This class will count as an undestructable object that can be linked together, but serve no other purpose.
/// (i.e. it doesent request location changes, it doesnt do anything in CGameManager, it simply does nothing.)
/// </summary>
[System.Serializable]
public class CDataLinkedObjects : CDataObject
{
	//these are the UID of linked objects, to be serializable
	[UnityEngine.SerializeField]
	List<int> m_LinkedObjects = new List<int>();

	public CDataLinkedObjects()
	{

	}

	public void AddLink(CDataObject _obj)
	{
		if (_obj == null)
			return;
		if (m_LinkedObjects.Contains(_obj.uid))
			return;

		m_LinkedObjects.Add(_obj.uid);
	}

	public void RemoveLink(CDataObject _obj)
	{
		if (_obj == null)
			return;
		m_LinkedObjects.Remove(_obj.uid);
	}

	public int NumLinks
	{
		get
		{
			return m_LinkedObjects.Count;
		}
	}

	/// <summary>
	/// True if any linked UID resolves to an object of type T.
	/// </summary>
	public bool HasLinkedObject<T>() where T : CDataObject
	{
		return GetLinkedObjectOrNull<T>() != null;
	}

	public System.Collections.Generic.List<T> GetLinkedObjects<T>() where T : CDataObject
	{
		T obj = default(T);
		System.Collections.Generic.List<T> ret = new System.Collections.Generic.List<T>();

		foreach (int objuid in m_LinkedObjects)
		{
			obj = CBaseDataHandler.GetDataObjectByUIDOrNull<T>(objuid);
			// A UID that no longer resolves, or that belongs to another type, is skipped;
			// duplicate objects are added only once.
			if (obj != null && ret.Contains(obj) == false)
				ret.Add(obj);
		}
		return ret;
	}

	/// <summary>
	/// Gets the first Object that is linked and of type <T>, or null if none is found
	/// </summary>
	/// <returns>The linked object or null</returns>
	/// <typeparam name="T">The type to search</typeparam>
	public T GetLinkedObjectOrNull<T>() where T : CDataObject
	{
		T obj = default(T);
		foreach (int objuid in m_LinkedObjects)
		{
			obj = CBaseDataHandler.GetDataObjectByUIDOrNull<T>(objuid);
			if (obj != null)
				return obj;
		}
		return default(T);
	}

}
