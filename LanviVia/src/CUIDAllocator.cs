/*
 * Hands out integer uids within a range and maps each uid to its registered object. The search for
 * a new uid starts just after the last registered one and wraps from the range end back to its
 * start. Objects that already carry a uid keep it.
 */
using System.Collections.Generic;
using UnityEngine;

public class CUIDAllocator<T> 
	where T : IUIDObject
{
	int m_rangeBegin;
	/// <summary>
	/// Inclusive upper bound, because FindNextFreeUID can return this value before it wraps.
	/// </summary>
	int m_rangeEnd = int.MaxValue;

	int m_nextUID;

	Dictionary<int,T> m_objectsByUID = new Dictionary<int, T>();


	public CUIDAllocator(){}

	public CUIDAllocator(int _rangeBegin, int _rangeEnd)
	{
		m_rangeBegin = _rangeBegin;
		m_rangeEnd = _rangeEnd;
		
		m_nextUID = m_rangeBegin;
	}
	


	public int NumRegisteredObjects { get { return m_objectsByUID.Keys.Count; }}

	public Dictionary<int,T>.ValueCollection RegisteredObjects { get { return m_objectsByUID.Values; }}
	
	public void Clear()
	{
		m_nextUID = m_rangeBegin;
		
		m_objectsByUID = new Dictionary<int, T>();
	}

	public T GetObjectByUIDOrNull(int _uid)
	{
		T result = default(T);
		m_objectsByUID.TryGetValue(_uid, out result);
		return result;
	}

	public T GetObjectByUID(int _uid)
	{
		return m_objectsByUID[_uid];
	}


	public void AllocateAndRegisterUID(T _object)
	{
		// A uid of -1 means unassigned; any other uid is kept, even one outside the range.
		if(_object.uid == -1) _object.uid = FindNextFreeUID();
		
		if(m_objectsByUID.ContainsKey(_object.uid)) 
		{
			string errorString = "";
			errorString += "An object with uid " + _object.uid + " is already registered!\n";
			errorString += "-CurrentType: " + _object.GetType().Name  + "\n";
			errorString += "-RegisteredType: " + CBaseDataHandler.GetDataObjectByUIDOrNull(_object.uid).GetType().Name + "\n";

			// In the editor the duplicate is logged and the new object then replaces the old one
			// in the map; elsewhere registration stops with an exception.
			if(CDralaviaAppInfo.IsInEditor())
			{
				CDralaviaDebug.LogError(errorString);

				System.Media.SystemSounds.Beep.Play();
				System.Threading.Thread.Sleep(50);
			}
			else
			{
				throw new System.InvalidOperationException(errorString);	
			}
		}
		
		m_objectsByUID[_object.uid] = _object;
		
		// Uids below the range start leave the search position as it is, and a uid at or past the
		// end wraps it to the start.
		if(_object.uid >= m_rangeBegin)
		{
			if(_object.uid < m_rangeEnd)
				m_nextUID = _object.uid + 1;
			else
				m_nextUID = m_rangeBegin;
		}
	}

	public void FreeUID(T _object)
	{
		if(_object.uid == -1)
		{
			CDralaviaDebug.LogError("FreeUID(): No uid was allocated to the given object!");
			return;
		}

		if(!m_objectsByUID.ContainsKey(_object.uid))
		{
			CDralaviaDebug.LogError("FreeUID(): An object with uid " + _object.uid + " was never registered!");
			return;
		}
		
		m_objectsByUID.Remove(_object.uid);
	}

	/// <summary>
	/// Example: range 100 to 102 with all three taken and the search at 102. The search wraps from
	/// 102 to 100, moves to 101, then comes back to 102, and the exception is thrown.
	/// </summary>
	int FindNextFreeUID()
	{
		int start = m_nextUID;
		int freeUID = start;
		while(m_objectsByUID.ContainsKey(freeUID))
		{
			if(freeUID < m_rangeEnd) ++freeUID;
			else freeUID = m_rangeBegin;
			
			if(freeUID == start)
			{
				throw new System.InvalidOperationException("No free uid available!");
			}
		}
		
		return freeUID;
	}

	public void Foreach(System.Action<T> _action)
	{
		foreach(T eachObject in m_objectsByUID.Values)
		{
			_action(eachObject);
		}
	}
}
