/*
 * Defines serialized quest task types and a location grouping. CQuestTaskTrigger finishes when its
 * scene trigger is hit: StartTask links the trigger to the task and enables it, NotifyHit records
 * the hit and unlinks it, and TraceFinished reports the result. CQuestTaskItemCtrl holds per-item
 * settings and applies them through CVisItemController when started. CLocationMain groups a main
 * scene with sub and closeup scenes, forwards scene and location changes to them and lists their
 * names. Scene objects are stored as UIDs and resolved lazily through CBaseDataHandler.
 */
using UnityEngine;
using LanviVia;
using System.Collections.Generic;
using System.Runtime.CompilerServices;



[System.Serializable]
public class CQuestTaskTrigger : CQuestTaskBase
{
  /// <summary>
  /// Resolved lazily from m_iObjectUID and not serialized, so it is looked up again after
  /// deserialization.
  /// </summary>
  [System.NonSerialized]
  private CSceneTrigger m_Trigger = null;
  /// <summary>
  /// Not serialized. StartTask resets it to false and NotifyHit sets it to true.
  /// </summary>
  [System.NonSerialized]
  private bool m_bTriggered = false;

  [SerializeField]
  private int m_iObjectUID = -1;

  public override void OnSceneChanged()
  {
    base.OnSceneChanged();
  }

  public CSceneTrigger Trigger
  {
    get
    {
      if(m_Trigger== null)
      {
        // A null result is not cached, so every later access tries the UID again.
        m_Trigger = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneTrigger>(m_iObjectUID);
      }

      return m_Trigger;
    }
  }


  public int ObjectUID
  {
    get { return (m_iObjectUID); }
    set{ m_iObjectUID = value; }
  }

  public override bool TraceFinished()
  {
    // A task whose trigger cannot be resolved counts as finished at once; otherwise it finishes
    // only after NotifyHit.
    if(Trigger == null)
    {
      m_bFinished = true;
    }
    else
    {
      m_bFinished = m_bTriggered;
    }

    return IsFinished;
  }

  public override void OnFinishTask()
  {
    base.OnFinishTask();
    CGuiHUDAppirator.AppiratorEnabled = false;
  }

  public override void NotifyHit()
  {
    CGuiHUDAppirator.AppiratorEnabled = false;
    m_bTriggered = true;
    Trigger.LinkedQuestTask = null;

    if(CAudioManager.Instance != null && ! Trigger.IsChildLocationTrigger)
      CAudioManager.Instance.Play("sfx_sc_object_find",PlayType.Once);
  }

  public override void StartTask()
  {
    // The appirator is enabled before the base start, and turned off again on a hit or when the
    // task finishes.
    CGuiHUDAppirator.AppiratorEnabled = true;
    base.StartTask();

    if(Trigger != null)
    {
      if(CGameManager.Instance != null)
      {
        CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_SCENE, true);
        CGameManager.Instance.EnableCursor(true, true);
      }

      if(CTriggerManager.Instance != null)
      {
        CTriggerManager.Instance.Enabled = true;
      }
      m_bTriggered = false;

      // The trigger is linked to this task and enabled only when it resolves.
      Trigger.LinkedQuestTask = this;
      Trigger.SystemEnabled = true;
      Trigger.Enabled = true;
    }
  }
}

/// <summary>
/// One item entry of CQuestTaskItemCtrl. It holds the item's UID, the Enabled and DisableTrigger
/// values passed to CVisItemController, and the lazily resolved item, which is not serialized.
/// </summary>
[System.Serializable]
public class CQuestTaskItmCtrlData
{
  public int ObjectUID
  {
    get { return (m_iObjectUID); }
    set{ m_iObjectUID = value; }
  }
  
  public CSceneItem Item
  {
    get
    {
      if(m_Item == null)
      {
        m_Item = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneItem>(m_iObjectUID);
      }
      
      return m_Item;
    }
  }

  public bool Enabled
  {
    get
    {
      return m_bEnabled;
    }
    set
    {
      m_bEnabled = value;
    }
  }
  
  public bool DisableTrigger
  {
    get
    {
      return m_bDisableTrigger;
    }
    set
    {
      m_bDisableTrigger = value;
    }
  }
  
  [SerializeField]
  private int m_iObjectUID = -1;

  [SerializeField]
  private bool m_bEnabled = false;

  [SerializeField]
  private bool m_bDisableTrigger = false;

  [System.NonSerialized]
  private CSceneItem m_Item = null;
}

[System.Serializable]
public class CQuestTaskItemCtrl : CQuestTaskBase
{
  public override void OnSceneChanged()
  {
    base.OnSceneChanged();
  }

  public int NumItemDatas
  {
    get { return (m_Items.Count); }
  }

  /// <summary>
  /// Ignores null items and items whose uid is already listed, so each UID is added at most once.
  /// New entries start with both flags false.
  /// </summary>
  public void InsertItemData(CSceneItem _item)
  {
    if(_item == null)
    {
      return;
    }   

    foreach(CQuestTaskItmCtrlData data in m_Items)
    {
      if(data.ObjectUID == _item.uid)
      {
        return;
      }
    }

    CQuestTaskItmCtrlData itemData = new CQuestTaskItmCtrlData();
    itemData.ObjectUID = _item.uid;
    m_Items.Add(itemData);
  }

  public void RemoveItemData(CQuestTaskItmCtrlData _item)
  {
    m_Items.Remove(_item);
  }

  /// <summary>
  /// Out-of-range indices, including negative ones, return null instead of throwing.
  /// </summary>
  public CQuestTaskItmCtrlData GetItemData(int _idx)
  {
    if(_idx<0 || _idx>=m_Items.Count)
    {
      return null;
    }

    return m_Items[_idx];
  }

  public override void StartTask()
  {
    base.StartTask();

    foreach(CQuestTaskItmCtrlData itemData in m_Items)
    {
      // Entries are applied in list order; an entry whose UID does not resolve passes a null item.
      CVisItemController.ControllVisItem(itemData.Item, itemData.Enabled, itemData.DisableTrigger);
    }
  }

  [SerializeField]
  private List<CQuestTaskItmCtrlData> m_Items = new List<CQuestTaskItmCtrlData>();
}



[System.Serializable]
public class CLocationMain : CDataObject
{
  public CLocationMain()
    : base()
  {
  }
  
  public int NumSubLocations
  {
    get
    {
      return (m_SubScenes.Count);
    }
  }

  public int NumCloseupLocations
  {
    get
    {
      return (m_CloseupScenes.Count);
    }
  }

  public override void OnSceneChanged()
  {
    base.OnSceneChanged();

    if (m_MainScene != null)
    {
      m_MainScene.OnSceneChanged();
    }

    foreach (CLocationBase location in m_SubScenes)
    {
      location.OnSceneChanged();
    }

    foreach (CLocationBase location in m_CloseupScenes)
    {
      location.OnSceneChanged();
    }
  }

  public override void OnLocationChanged(string _newLocation)
  {
    base.OnLocationChanged(_newLocation);

    // A change is forwarded only when the new name matches the main scene, a sub scene or a
    // closeup scene; a null or empty name forwards nothing. For example, with sub scenes B and C,
    // a change to C reaches every scene of this group, while a change to X reaches none.
    bool containedInScenes = false;
    if (!string.IsNullOrEmpty(_newLocation))
    {
      containedInScenes |= m_MainScene.m_LocationName == _newLocation;
      containedInScenes |= SubLocationList().Contains(_newLocation);
      containedInScenes |= CloseupLocationList().Contains(_newLocation);
    }
    if (containedInScenes)
    {
      if (m_MainScene != null)
      {
        m_MainScene.OnLocationChanged(_newLocation);
      }

      foreach (CLocationBase location in m_SubScenes)
      {
        location.OnLocationChanged(_newLocation);
      }

      foreach (CLocationBase location in m_CloseupScenes)
      {
        location.OnLocationChanged(_newLocation);
      }
    }
   }

  /// <summary>
  /// Names come main first, then sub, then closeup scenes, with duplicates kept. A main scene A,
  /// subs B and C and closeup D give A, B, C, D here, while ChildList gives B, C, D and MainSubList
  /// gives A, B, C.
  /// </summary>
  public List<string> AllList()
  {
    List<string> result = new List<string>();

    result.Add(m_MainScene.m_LocationName);

    foreach(CLocationBase loc in m_SubScenes)
    {
      result.Add(loc.m_LocationName);
    }
    foreach (CLocationBase loc in m_CloseupScenes)
    {
      result.Add(loc.m_LocationName);
    }

    return result;
  }

  public List<string> MainSubList()
  {
    List<string> result = new List<string>();

    result.Add(m_MainScene.m_LocationName);

    foreach(CLocationBase loc in m_SubScenes)
    {
      result.Add(loc.m_LocationName);
    }
    return result;
  }

  public List<string> ChildList()
  {
    List<string> result = new List<string>();

    foreach(CLocationBase loc in m_SubScenes)
    {
      result.Add(loc.m_LocationName);
    }
    foreach (CLocationBase loc in m_CloseupScenes)
    {
      result.Add(loc.m_LocationName);
    }

    return result;
  }

  public List<string> SubLocationList()
  {
    List<string> result = new List<string>();

    foreach(CLocationBase loc in m_SubScenes)
    {
      result.Add(loc.m_LocationName);
    }

    return result;
  }

  public List<string> CloseupLocationList()
  {
    List<string> result = new List<string>();
    
    foreach (CLocationBase loc in m_CloseupScenes)
    {
      result.Add(loc.m_LocationName);
    }
    
    return result;
  }

  [SerializeField]
  public string m_szSceneFile = "";

  [SerializeField]
  public CLocationBase m_MainScene = new CLocationBase();

  [SerializeField]
  public List<CLocationBase> m_SubScenes = new List<CLocationBase>();

  [SerializeField]
  public List<CLocationBase> m_CloseupScenes = new List<CLocationBase>();

}
