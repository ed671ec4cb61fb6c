/*
 * Groups a trigger and its sub triggers into one collectible set, where a trigger counts as
 * collected once its Enabled flag is false. The overridden property setters push each value to
 * every sub trigger, while the getters report only this trigger's own value. The counting and
 * fetch methods check this trigger first and then the list. The fetch methods filter by location,
 * so the quest controller can find uncollected triggers near the player and pick one for HUD help.
 */
using System;
using System.Collections.Generic;
using MelveLio;
using LanviVia;
using UnityEngine;

[Serializable]
public class CSceneCollect : CSceneTrigger {
  [SerializeField]
  public List<CSceneTrigger> m_SubTriggerList = new List<CSceneTrigger>();

  public CSceneCollect() {}

  /// <summary>
  /// Re-enables this trigger and all sub triggers, which marks the whole set as uncollected again,
  /// before the base reset runs.
  /// </summary>
  public override void Reset() {
    EnableAllTriggers();
    base.Reset();
  }

  public override int HudCollectImageId {
    get { return base.HudCollectImageId; }
    set {
      base.HudCollectImageId = value;
      foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
        sceneTrigger.HudCollectImageId = value;
      }
    }
  }

  /// <summary>
  /// The SystemEnabled assignment below goes through the override, so the sub triggers are switched
  /// off as well as this one.
  /// </summary>
  public override void OnSceneChanged() {
    base.OnSceneChanged();

    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      sceneTrigger.OnSceneChanged();
    }

    // there is some problem with treasure room -> disabling temporary
    SystemEnabled = false;
  }

  /// <summary>
  /// Counts this trigger itself, so three sub triggers give 4.
  /// </summary>
  public int NumTriggers {
    get { return NumSubTriggers + 1; }
  }

  public int NumSubTriggers {
    get { return m_SubTriggerList.Count; }
  }

  public override bool Invert {
    get { return base.Invert; }
    set {
      base.Invert = value;
      foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
        sceneTrigger.Invert = value;
      }
    }
  }

  public override bool AutoDisable {
    get { return base.AutoDisable; }
    set {
      base.AutoDisable = value;
      foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
        sceneTrigger.AutoDisable = value;
      }
    }
  }

  public override bool DontHide {
    get { return base.DontHide; }
    set {
      base.DontHide = value;
      foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
        sceneTrigger.DontHide = value;
      }
    }
  }

  public override bool SystemEnabled {
    get { return base.SystemEnabled; }
    set {
      base.SystemEnabled = value;
      foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
        sceneTrigger.SystemEnabled = value;
      }
    }
  }

  public override CQuestTaskBase LinkedQuestTask {
    get { return base.LinkedQuestTask; }
    set {
      base.LinkedQuestTask = value;
      foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
        sceneTrigger.LinkedQuestTask = value;
      }
    }
  }

  public virtual void SetCollisionEnabledRecursive(bool _bEnable) {
    base.SetCollisionEnabled(_bEnable);
    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      sceneTrigger.SetCollisionEnabled(_bEnable);
    }
  }

  public void EnableAllTriggers() {
    Enabled = true;
    DisableTriggerSound = true;

    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      sceneTrigger.Enabled = true;
      sceneTrigger.DisableTriggerSound = true;
    }
  }

  /// <summary>
  /// True only when this trigger and every sub trigger are disabled; with an empty list it depends
  /// on this trigger alone.
  /// </summary>
  public bool CheckAllCollected() {
    if (Enabled) {
      return false;
    }
    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      if (sceneTrigger.Enabled) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// True when no enabled trigger of the set lies in the given location, including a location that
  /// holds none of them; false for a negative UID.
  /// </summary>
  public bool CheckAllCollectedLocation(int _locationUID) {
    if (_locationUID < 0) {
      return false;
    }
    if (ParentLocationUID == _locationUID && Enabled) {
      return false;
    }
    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      if (sceneTrigger.ParentLocationUID == _locationUID && sceneTrigger.Enabled) {
        return false;
      }
    }
    return true;
  }

  /// <summary>
  /// Appends to the caller's list, which may already hold entries from other sets. The result says
  /// whether the list is non-empty overall, not whether this call added anything.
  /// </summary>
  public bool FetchNotCollectedForLocation(int _locationUID, ref List<CSceneTrigger> _list) {
    if (_locationUID < 0) {
      return false;
    }
    if (ParentLocationUID == _locationUID && Enabled) {
      _list.Add(this);
    }
    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      if (sceneTrigger.ParentLocationUID == _locationUID && sceneTrigger.Enabled) {
        _list.Add(sceneTrigger);
      }
    }
    return _list.Count > 0;
  }

  /// <summary>
  /// Takes enabled triggers outside the given location whose own location has the current
  /// location's name among its parent names, which are triggers in locations below the current one.
  /// The name comes from CLocationManager, not from _locationUID.
  /// </summary>
  public bool FetchNotCollectedForLocationChilds(int _locationUID, ref List<CSceneTrigger> _list) {
    if (_locationUID < 0) {
      return false;
    }
    if (ParentLocationUID != _locationUID && Enabled &&
        GetParentLocation() != null &&
        GetParentLocation().GetParentLocationNameList().Contains(CLocationManager.Instance.GetCurLocationData().m_LocationName)) {
      _list.Add(this);
    }
    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      if (sceneTrigger.ParentLocationUID != _locationUID && sceneTrigger.Enabled &&
          sceneTrigger.GetParentLocation() != null &&
          sceneTrigger.GetParentLocation().GetParentLocationNameList().Contains(CLocationManager.Instance.GetCurLocationData().m_LocationName)) {
        _list.Add(sceneTrigger);
      }
    }
    return _list.Count > 0;
  }

  /// <summary>
  /// Looks up the location with this UID and collects the uncollected triggers of its direct
  /// parent; returns false when either location is missing.
  /// </summary>
  public bool FetchNotCollectedForLocationParents(int _locationUID, ref List<CSceneTrigger> _list) {
    if (_locationUID < 0) {
      return false;
    }
    CLocationBase curLocation = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(_locationUID);
    if (curLocation == null) {
      return false;
    }
    CLocationBase parentLocation = curLocation.GetParentLocation();
    if (parentLocation == null) {
      return false;
    }
    return FetchNotCollectedForLocation(parentLocation.uid, ref _list);
  }

  /// <summary>
  /// With two sub triggers, where this trigger and one sub trigger are disabled, the result is 2 of
  /// NumTriggers 3.
  /// </summary>
  public int GetNumCollected() {
    int ret = 0;
    if (!Enabled) {
      ret += 1;
    }
    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      if (!sceneTrigger.Enabled) {
        ret += 1;
      }
    }
    return ret;
  }

  /// <summary>
  /// Returns -1 when everything is collected; a single candidate is returned without drawing a
  /// random number.
  /// </summary>
  public int GetRandomNotCollectedUID() {
    int ret = -1;
    List<CSceneTrigger> notCollectedList = new List<CSceneTrigger>();
    if (Enabled) {
      notCollectedList.Add(this);
    }
    foreach (CSceneTrigger sceneTrigger in m_SubTriggerList) {
      if (sceneTrigger.Enabled) {
        notCollectedList.Add(sceneTrigger);
      }
    }
    if (notCollectedList.Count == 1) {
      ret = notCollectedList[0].uid;
    }
    else if (notCollectedList.Count > 1) {
      ret = notCollectedList[UnityEngine.Random.RandomRange(0, notCollectedList.Count)].uid;
    }
    return ret;
  }
}
