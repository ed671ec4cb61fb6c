/*
 * Keeps a scene's items, triggers and collects in three serialized lists and mirrors each entry
 * into the base handler's registry through AddObject and RemoveObject. DoAfterSerialize registers
 * everything after loading, and the Add and Remove methods keep the lists and the registry in
 * step. Each collect owns a list of sub-triggers that live only inside it, so they are registered
 * and unregistered together with their collect. Scene and location changes, resets and disabling
 * are passed on to every list entry.
 */
using UnityEngine;
using System.Collections.Generic;
using LanviVia;

public class CItemDataHandler : CBaseDataHandler 
{
	[SerializeField]
	List<CSceneItem> m_ItemList = new List<CSceneItem>();
	[SerializeField]
	List<CSceneTrigger> m_TriggerList = new List<CSceneTrigger>();
	[SerializeField]
	List<CSceneCollect> m_CollectList = new List<CSceneCollect>();

	/// <summary>
	/// Returns the first trigger in m_TriggerList that leads into the child location with this uid,
	/// or null when the uid is negative or nothing matches; sub-triggers of collects are not
	/// searched.
	/// </summary>
	public CSceneTrigger GetSubLocationTrigger(int _dstLocUid)
	{
		if(_dstLocUid < 0)
			return null;
		
		foreach(CSceneTrigger trigger in m_TriggerList)
		{
			if(trigger.IsChildLocationTrigger && trigger.ChildLocationUID == _dstLocUid)
			{
				return trigger;
			}
		}

		return null;
	}

	/// <summary>
	/// Walks up the location tree until it finds the trigger whose parent is the current location.
	/// Example: current location 1 and target 3, whose trigger has parent 2, while the trigger into
	/// 2 has parent 1; the call recurses with 2 and returns the trigger into 2. If an ancestor has
	/// no trigger the result is null, and with no current location the first match is returned
	/// unchanged.
	/// </summary>
	public CSceneTrigger GetSubLocationTriggerDependCurLocation(int _dstLocUid)
	{
		if(_dstLocUid < 0)
			return null;

		CSceneTrigger dstTrigger = GetSubLocationTrigger(_dstLocUid);

		// check if the parent location is the cur one
		if(dstTrigger != null)
		{
			CLocationBase curLocation = CLocationManager.Instance.GetCurLocationData();
			if(curLocation != null)
			{
				// go recursive
				if(dstTrigger.ParentLocationUID != curLocation.uid)
				{
					return GetSubLocationTriggerDependCurLocation(dstTrigger.ParentLocationUID);
				}
				else
					return dstTrigger;
			}
			else return dstTrigger;
		}

		return null;
	}

	/// <summary>
	/// Must run after the lists are deserialized, because the registry is built only from them;
	/// collects and their sub-triggers drop invalid collect options before they are registered.
	/// </summary>
	public override void DoAfterSerialize()
	{
		//register...
		foreach(CSceneItem item in m_ItemList)
		{
			AddObject(item);
		}
		
		//also register...
		foreach(CSceneTrigger trigger in m_TriggerList)
		{
			AddObject(trigger);
		}
		
		//also register...
		foreach(CSceneCollect collect in m_CollectList)
		{
			// for prefabs without invalid collect options: disable!
			collect.DisableInvalidCollectOptions();
			AddObject(collect);

			// for prefabs without invalid collect options: disable!
			foreach(CSceneTrigger trigger in collect.m_SubTriggerList)
			{
				trigger.DisableInvalidCollectOptions();
				AddObject(trigger);
			}
		}
	}

	public override void OnSceneChanged()
	{
		base.OnSceneChanged();
	
		// notify all items
		foreach(CSceneItem data in m_ItemList)
		{
			data.OnSceneChanged();
		}	
		
		// notify all triggers
		foreach(CSceneTrigger data in m_TriggerList)
		{
			data.OnSceneChanged();
		}
		
		// notify all collects
		foreach(CSceneCollect data in m_CollectList)
		{
			data.OnSceneChanged();
		}
	}

	/// <summary>
	/// Triggers into child locations keep their state, and sub-triggers of collects are not changed
	/// directly here.
	/// </summary>
	public void DisableAllTrigger()
	{
		foreach(CSceneItem data in m_ItemList)
		{
			data.SystemEnabled = false;
		}	
		
		foreach(CSceneTrigger data in m_TriggerList)
		{
			if(!data.IsChildLocationTrigger)
				data.SystemEnabled = false;
		}
		
		foreach(CSceneCollect data in m_CollectList)
		{
			data.SystemEnabled = false;
		}
	}


	public override void OnLocationChanged(string _newLocation)
	{
		base.OnLocationChanged(_newLocation);

		// notify all items
		foreach(CSceneItem data in m_ItemList)
		{
			data.OnLocationChanged(_newLocation);
		}	
		
		// notify all triggers
		foreach(CSceneTrigger data in m_TriggerList)
		{
			data.OnLocationChanged(_newLocation);
		}
		
		// notify all collects
		foreach(CSceneCollect data in m_CollectList)
		{
			data.OnLocationChanged(_newLocation);
		}
	}

	public void ResetAllObjects()
	{
		foreach(CSceneItem data in m_ItemList)
		{
			data.Reset();
		}	
		
		foreach(CSceneTrigger data in m_TriggerList)
		{
			data.Reset();
		}
		
		foreach(CSceneCollect data in m_CollectList)
		{
			data.Reset();
		}
	}

	public int NumItems { get { return m_ItemList.Count; } }
	public int NumTrigger { get { return m_TriggerList.Count; } }
	public int NumCollect { get { return m_CollectList.Count; } }
	
	public int OverallCollect 
	{
		get 
		{ 
			int iOverall = 0;
			foreach(CSceneCollect data in m_CollectList)
			{
				iOverall += data.NumTriggers;
			}
			return iOverall;
		} 
	}
	
	public void AddItem()
	{
		CSceneItem newItem = new CSceneItem();
		m_ItemList.Add(newItem);

		AddObject(newItem);
	}

	public void RemoveItem(CSceneItem _item)
	{
		m_ItemList.Remove(_item);

		RemoveObject(_item);
	}

	public CSceneItem GetItem(int _idx)
	{
		if(_idx < 0 || _idx >= m_ItemList.Count)
			return null;

		return m_ItemList[_idx];
	}
	
	
	public void AddTrigger()
	{
		CSceneTrigger newItem = new CSceneTrigger();
		m_TriggerList.Add(newItem);
		
		AddObject(newItem);
	}

	
	public void RemoveTrigger(CSceneTrigger _trigger)
	{
		m_TriggerList.Remove(_trigger);

		RemoveObject(_trigger);
	}

	public CSceneTrigger GetTrigger(int _idx)
	{
		if(_idx < 0 || _idx >= m_TriggerList.Count)
			return null;
		
		return m_TriggerList[_idx];
	}
	
	
	/// <summary>
	/// The collect is registered before Invert and AutoDisable are set to false; sub-triggers added
	/// later copy these two values.
	/// </summary>
	public void AddCollect()
	{
		CSceneCollect newItem = new CSceneCollect();
		m_CollectList.Add(newItem);
		
		AddObject(newItem);

		newItem.Invert = false;
		newItem.AutoDisable = false;
	}

	public void RemoveCollect(CSceneCollect _collect)
	{
		m_CollectList.Remove(_collect);

		RemoveObject(_collect);
		// Sub-triggers are not in m_TriggerList, so RemoveTrigger never reaches them and they must
		// be unregistered here with their collect.
		foreach(CSceneTrigger innerTrigger in _collect.m_SubTriggerList)
		{
			RemoveObject(innerTrigger);
		}
	}

	public CSceneCollect GetCollect(int _idx)
	{
		if(_idx < 0 || _idx >= m_CollectList.Count)
			return null;
		
		return m_CollectList[_idx];
	}

	/// <summary>
	/// Adds a sub-trigger only to a collect already in m_CollectList, and null or unlisted collects
	/// are ignored. The new trigger takes the collect's current Invert and AutoDisable values.
	/// </summary>
	public void AddSubCollect(CSceneCollect _col)
	{
		if(_col == null)
			return;
		
		int colIdx = m_CollectList.IndexOf(_col);
		if(colIdx < 0 || colIdx >= m_CollectList.Count)
			return;
		
		CSceneTrigger subTrigger = new CSceneTrigger();
		m_CollectList[colIdx].m_SubTriggerList.Add(subTrigger);
		subTrigger.Invert = _col.Invert;
		subTrigger.AutoDisable = _col.AutoDisable;
		
		AddObject(subTrigger);
	}

	public void RemoveSubCollect(CSceneCollect _col, CSceneTrigger _subTrig)
	{
		if(_col == null || _subTrig == null)
			return;
		
		int colIdx = m_CollectList.IndexOf(_col);
		if(colIdx < 0 || colIdx >= m_CollectList.Count)
			return;

		m_CollectList[colIdx].m_SubTriggerList.Remove(_subTrig);

		RemoveObject(_subTrig);
	}
}
