/*
 * Runs one quest at a time as a per-frame state machine. StartQuest or StartQuestDelayed stores
 * the quest and sets a state. Update then pulls tasks from the quest with GetNextTask, updates the
 * current task each frame and moves on when it reports IsFinished. A delayed quest waits until
 * OnSceneChanged or OnLocationChanged reports its location, and a quest that runs out of tasks
 * becomes LastQuest and is passed to the game manager. Update also fills the HUD counter bars for
 * collect tasks, and HandleCollectHighlight places a highlight effect on the scene item whose UID
 * is in HudActiveCollectUID.
 */
using System;
using System.Collections.Generic;
using MelveLio;
using UnityEngine;
using LanviVia;

public class CQuestController : MonoBehaviour {
  /// <summary>
  /// Assigned only in Start, so Instance is null and IsDialogRunning returns false until the
  /// component has started.
  /// </summary>
  static CQuestController s_qstControllInstance = null;

  public static CQuestController Instance {
    get { return s_qstControllInstance; }
  }
  /// <summary>
  /// True whenever any quest is assigned, whatever kind of task it is on, including a delayed quest
  /// still waiting for its location.
  /// </summary>
  public static bool IsDialogRunning() {
    if (s_qstControllInstance == null) {
      return false;
    }
    return s_qstControllInstance.m_RunningQuest != null;
  }

  public enum EQUESTSTATE { NOTHING = -1, START_QUEST_DELAYED = 0, START_NEXT_TASK = 1, DO_TASK = 2, FINISHED = 3 }
  EQUESTSTATE m_eQuestState = EQUESTSTATE.NOTHING;

  /// <summary>
  /// Public, so Unity shows them in the inspector; Update refreshes both at the start of every
  /// frame.
  /// </summary>
  public string m_szDspCurTaskText = "";
  public EQUESTSTATE m_eDspQuestState = EQUESTSTATE.NOTHING;

  int m_iInitialQuestIdx = 0;
  public int InitialQuestIdx {
    get { return m_iInitialQuestIdx; }
    set { m_iInitialQuestIdx = value; }
  }

  public void Start() {
    s_qstControllInstance = this;
  }
  /// <summary>
  /// Unlike StopQuest, this also forgets LastQuest and the active collect UID, and it leaves audio
  /// alone.
  /// </summary>
  public void Reset() {
    m_LastRunningQuest = null;
    m_RunningQuest = null;
    m_RunningTask  = null;
    m_iHudActiveCollectUID = -1;
    ChangeQuestState(EQUESTSTATE.NOTHING);
  }

  CQuestData      m_LastRunningQuest = null;
  CQuestData      m_RunningQuest = null;
  CQuestTaskBase m_RunningTask = null;

  public bool HasRunningMinigameTask() {
    if (m_RunningTask != null && m_RunningTask is CQuestTaskMinigame) {
      return true;
    }
    return false;
  }

  /// <summary>
  /// UID of the scene item to highlight, where -1 means none; Update clears it whenever the HUD
  /// needs a new help target or the task is not a collect task.
  /// </summary>
  int m_iHudActiveCollectUID = -1;
  public int HudActiveCollectUID {
    get { return m_iHudActiveCollectUID; }
    set { m_iHudActiveCollectUID = value; }
  }

  public CQuestData LastQuest {
    get { return m_LastRunningQuest; }
  }
  public CQuestData CurrentQuest {
    get { return m_RunningQuest; }
  }
  public CQuestTaskBase CurrentTask {
    get { return m_RunningTask; }
  }

  void ChangeQuestState(EQUESTSTATE _newState) {
    m_eQuestState = _newState;
  }

  /// <summary>
  /// Stops queued speech, keeps the running quest as LastQuest and returns to idle; with nothing
  /// running, an earlier LastQuest is kept.
  /// </summary>
  public void StopQuest() {
    if (CAudioManager.Instance != null) {
      CAudioManager.Instance.StopAndClearCategory(AudioCategory.Speech);
    }

    if (m_RunningQuest != null) {
      m_LastRunningQuest = m_RunningQuest;
    }
    m_RunningQuest = null;
    m_RunningTask = null;
    ChangeQuestState(EQUESTSTATE.NOTHING);
  }
  /// <summary>
  /// The first task is not started here: the next Update sees START_NEXT_TASK and calls
  /// TryStartNextTask. Passing null only stops the current quest.
  /// </summary>
  public void StartQuest(CQuestData _quest) {
    CDralaviaDebug.LogError("Starting Quest: " + (_quest != null ? _quest.uid.ToString() : "null"));
    StopQuest();
    if (_quest == null) {
      return;
    }

    m_RunningQuest = _quest;
    ChangeQuestState(EQUESTSTATE.START_NEXT_TASK);
  }
  /// <summary>
  /// Same as StartQuest, but the quest stays parked until a scene or location change reports its
  /// Location.
  /// </summary>
  public void StartQuestDelayed(CQuestData _quest) {
    CDralaviaDebug.LogError("Starting Quest Delayed: " + (_quest != null ? _quest.uid.ToString() : "null"));
    StopQuest();
    if (_quest == null) {
      return;
    }

    m_RunningQuest = _quest;
    ChangeQuestState(EQUESTSTATE.START_QUEST_DELAYED);
  }

  /// <summary>
  /// Quest 4 on dialog task 7 at dialog step 2 gives "q:4 t:7 d:2"; the dialog branch needs
  /// CDialogController.Instance to exist.
  /// </summary>
  public string QuestDescription {
    get {
      if (m_RunningQuest == null) {
        return "-";
      }
      if (m_RunningTask == null) {
        return "q:" + m_RunningQuest.uid.ToString() + " t:-";
      }
      if (m_RunningTask is CQuestTaskDialog) {
        return "q:" + m_RunningQuest.uid.ToString() + " t:" + m_RunningTask.uid.ToString() + " d:" + CDialogController.Instance.m_iDisplayStepId.ToString();
      }

      return "q:" + m_RunningQuest.uid.ToString() + " t:" + m_RunningTask.uid.ToString();
    }
  }

  public void Update() {
    // Refreshed even with no quest, so the mirrors then show "-" and NOTHING.
    m_szDspCurTaskText = QuestDescription;
    m_eDspQuestState = m_eQuestState;

    if (m_RunningQuest == null) {
      return;
    }

    // START_QUEST_DELAYED has no case, so a parked quest does nothing here until a scene or
    // location callback moves it on.
    switch (m_eQuestState) {
      case EQUESTSTATE.START_NEXT_TASK:
        TryStartNextTask();
        break;
      case EQUESTSTATE.DO_TASK:
        m_RunningTask.OnUpdateTask(Time.deltaTime);
        // A task that finishes this frame is replaced on the next Update, not in this one.
        m_RunningTask.TraceFinished();

        if (m_RunningTask.IsFinished) {
          ChangeQuestState(EQUESTSTATE.START_NEXT_TASK);
        }
        break;
      case EQUESTSTATE.FINISHED:
        // The task is already null here, because FINISHED is set only when GetNextTask returned
        // none. The controller is cleared before NotifyFinishedQuest runs, so a quest started from
        // that call is not undone by this branch.
        m_LastRunningQuest = m_RunningQuest;
        m_RunningQuest = null;
        ChangeQuestState(EQUESTSTATE.NOTHING);

        if (CGameManager.Instance != null) {
          CGameManager.Instance.NotifyFinishedQuest(m_LastRunningQuest);
        }
        break;
      case EQUESTSTATE.NOTHING:
        break;
    }

    bool isDefaultHelp = true;
    CGuiHUDBasic hudBasic = null;
    if (CGameManager.Instance != null) {
      hudBasic = CGameManager.Instance.GetHudBasic();
    }

    // collect task help update
    if (m_RunningTask != null && m_RunningTask is CQuestTaskCollect && hudBasic != null) {
      // Shows up to two counter bars, one per collect data slot. Slots without a HUD image are
      // skipped and the shown bars pack to the front: if slot 0 has image id -1 and slot 1 has id
      // 3, bar 0 shows slot 1 and the loop below hides bar 1.
      int numBars = 0;
      hudBasic.SetCounterBarBase(true);
      for (int counterBarIdx = 0; counterBarIdx < 2; counterBarIdx++) {
        CQuestTaskCollectData collectData = (m_RunningTask as CQuestTaskCollect).GetCollectData(counterBarIdx);
        if (collectData != null && collectData.Collect != null) {
          // The first slot that yields an uncollected trigger sets the HUD help target, because
          // HelpCollectUID is no longer negative for the next slot. Clearing the active UID turns
          // the highlight off until a new UID is set.
          if (hudBasic.HelpCollectUID < 0) {
            m_iHudActiveCollectUID = -1;
            hudBasic.HelpCollectUID = collectData.Collect.GetRandomNotCollectedUID();
          }
          if (collectData.Collect.HudCollectImageId >= 0) {
            hudBasic.SetCounterBarValue(true, numBars, collectData.Collect.HudCollectImageId,
                                        collectData.Collect.GetNumCollected(), collectData.Collect.NumTriggers);
            ++numBars;
          }
        }
      }
      for (int i = numBars; i < 2; ++i) {
        hudBasic.SetCounterBarValue(false, i, 0, 0, 0);
      }

      isDefaultHelp = false;
    }

    // default help
    if (isDefaultHelp && hudBasic != null) {
      // No task, or any task that is not a collect task, hides the bars and drops the highlight
      // target.
      hudBasic.SetCounterBarBase(false);
      m_iHudActiveCollectUID = -1;
    }

    // Reached only while a quest is assigned, because Update returns early without one, and the
    // highlight then keeps its last state.
    HandleCollectHighlight();
  }

  /// <summary>
  /// Pools candidates from both collect slots. Triggers in the current location win; only when
  /// there are none are triggers in its child locations used, and after those, triggers in its
  /// parent location. Returns a random candidate's UID, or -1 when the task is not a collect task
  /// or nothing is left.
  /// </summary>
  public int TryFetchRandomHelpFromCurrentLoctation() {
    if (m_RunningTask == null || !(m_RunningTask is CQuestTaskCollect)) {
      return -1;
    }
    List<CSceneTrigger> notCollectedForLocationList = new List<CSceneTrigger>();
    List<CSceneTrigger> notCollectedForLocationChildList = new List<CSceneTrigger>();
    List<CSceneTrigger> notCollectedForLocationParentList = new List<CSceneTrigger>();
    for (int counterBarIdx = 0; counterBarIdx < 2; counterBarIdx++) {
      CQuestTaskCollectData collectData = (m_RunningTask as CQuestTaskCollect).GetCollectData(counterBarIdx);
      if (collectData != null && collectData.Collect != null) {
        collectData.Collect.FetchNotCollectedForLocation(CLocationManager.Instance.GetCurLocationData().uid, ref notCollectedForLocationList);
        collectData.Collect.FetchNotCollectedForLocationChilds(CLocationManager.Instance.GetCurLocationData().uid, ref notCollectedForLocationChildList);
        collectData.Collect.FetchNotCollectedForLocationParents(CLocationManager.Instance.GetCurLocationData().uid, ref notCollectedForLocationParentList);
      }
    }
    if (notCollectedForLocationList.Count == 0 && notCollectedForLocationChildList.Count > 0) {
      notCollectedForLocationList = notCollectedForLocationChildList;
    }
    if (notCollectedForLocationList.Count == 0 && notCollectedForLocationParentList.Count > 0) {
      notCollectedForLocationList = notCollectedForLocationParentList;
    }
    if (notCollectedForLocationList.Count > 0) {
      if (notCollectedForLocationList.Count == 1) {
        return notCollectedForLocationList[0].uid;
      }
      else {
        // The int overload excludes its upper bound, so any index of the list can be drawn.
        return notCollectedForLocationList[UnityEngine.Random.RandomRange(0, notCollectedForLocationList.Count)].uid;
      }
    }
    return -1;
  }

  /// <summary>
  /// GetNextTask takes the current task as its position, so OnFinishTask on the old task runs only
  /// after the next one has been fetched.
  /// </summary>
  void TryStartNextTask() {
    CQuestTaskBase oldTask = m_RunningTask;
    m_RunningTask = m_RunningQuest.GetNextTask(m_RunningTask);
    if (oldTask != null) {
      oldTask.OnFinishTask();
    }
    
    if (m_RunningTask == null) {
      ChangeQuestState(EQUESTSTATE.FINISHED);
      return;
    }
    
    CItemDataHandler itemDataHandler = CBaseDataHandler.GetDataHandler<CItemDataHandler>();
    // On the quest's first task every item trigger is disabled before the task starts.
    if (itemDataHandler != null && m_RunningQuest.IsFirstTask(m_RunningTask)) {
      itemDataHandler.DisableAllTrigger();
    }
    
    // This may recurse back into TryStartNextTask; if a nested call ran out of tasks the state is
    // FINISHED and must not be overwritten with DO_TASK.
    StartTaskTilNotImmediatelyFinished();
    if (m_eQuestState != EQUESTSTATE.FINISHED) {
      ChangeQuestState(EQUESTSTATE.DO_TASK);
    }
  }
  
  /// <summary>
  /// Starts the task and updates it once at once. A task that is already finished is passed over
  /// straight away, so a run of such tasks is crossed in a single frame, one recursion level per
  /// task.
  /// </summary>
  void StartTaskTilNotImmediatelyFinished() {
    if (m_RunningTask == null) {
      return;
    }
    m_RunningTask.StartTask();
    m_RunningTask.OnUpdateTask(Time.deltaTime);
    m_RunningTask.TraceFinished();
    if (m_RunningTask.IsFinished) {
      TryStartNextTask();
    }
  }

  void HandleCollectHighlight() {
    CGuiHUDBasic hudBasic = null;
    if (CGameManager.Instance != null) {
      hudBasic = CGameManager.Instance.GetHudBasic();
    }
    // The highlight effect is looked up by a fixed UID; without it nothing is changed.
    CInsceneEffect highlightEffect = CBaseDataHandler.GetDataObjectByUIDOrNull<CInsceneEffect>(1232);
    if (highlightEffect == null) {
      return;
    }
    if (highlightEffect.GameObject == null) {
      highlightEffect.Enabled = false;
      highlightEffect.SystemEnabled = false;
      return;
    }
    // Each exit below switches the effect off, and the last three also clear the HUD help target,
    // so on the next frame of a collect task Update picks a new target.
    if (m_iHudActiveCollectUID < 0) {
      highlightEffect.Enabled = false;
      highlightEffect.SystemEnabled = false;
      return;
    }
    CLocationDataHandler locationHandler = CBaseDataHandler.GetDataHandler<CLocationDataHandler>();
    if (locationHandler == null) {
      highlightEffect.Enabled = false;
      highlightEffect.SystemEnabled = false;
      if (hudBasic != null) {
        hudBasic.HelpCollectUID = -1;
      }
      return;
    }
    CSceneItem sceneItem = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneItem>(m_iHudActiveCollectUID);
    if (sceneItem == null) {
      highlightEffect.Enabled = false;
      highlightEffect.SystemEnabled = false;
      if (hudBasic != null) {
        hudBasic.HelpCollectUID = -1;
      }
      return;
    }
    if (sceneItem.GameObject == null) {
      highlightEffect.Enabled = false;
      highlightEffect.SystemEnabled = false;
      if (hudBasic != null) {
        hudBasic.HelpCollectUID = -1;
      }
      return;
    }

    int parentLocationUID = sceneItem.ParentLocationUID;
    // default values
    Vector3 pos = sceneItem.GameObject.transform.position;
    // Scale is 2 normally and 4 in child scenes.
    Vector3 scale = Vector3.one * 2.0f;

    // if item is in sub location -> take parents subscene trigger pos
    if (parentLocationUID != -1) {
      CLocationBase itemPL = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(parentLocationUID);
      CItemDataHandler itemHandler = CBaseDataHandler.GetDataHandler<CItemDataHandler>();
      // An item whose location is not the current one is highlighted at the trigger leading to its
      // sub location when such a trigger exists; otherwise the item's own position is kept.
      if (itemPL != null && itemHandler != null && itemPL.m_LocationName != CLocationManager.Instance.CurLocation) {
        CSceneTrigger subTrigger = itemHandler.GetSubLocationTriggerDependCurLocation(parentLocationUID);
        if (subTrigger != null && subTrigger.GameObject != null) {
          pos = subTrigger.GameObject.transform.position;
        }
      }
    }

    // child scenes -> double sizes
    if (CLocationManager.Instance.IsChildScene(CLocationManager.Instance.CurLocation)) {
      scale = scale * 2.0f;
    }

    // Depth is set to 5 whatever the item's z.
    pos.z = 5.0f;
    highlightEffect.GameObject.transform.position = pos;
    highlightEffect.GameObject.transform.localScale = scale;
    highlightEffect.Enabled = true;
    highlightEffect.SystemEnabled = true;
  }

  public void OnSceneChanged() {
    // Tasks get scene notifications only in DO_TASK. A parked quest whose location is now current
    // moves to START_NEXT_TASK and starts on the next Update.
    if (m_RunningTask != null && m_eQuestState == EQUESTSTATE.DO_TASK) {
      m_RunningTask.OnSceneChanged();
    }
    
    if (m_RunningQuest != null && m_eQuestState == EQUESTSTATE.START_QUEST_DELAYED &&
        CLocationManager.Instance.IsCurLocation(m_RunningQuest.Location)) {
      ChangeQuestState(EQUESTSTATE.START_NEXT_TASK);
    }
  }
  /// <summary>
  /// Same as OnSceneChanged, but compares the reported location name directly with the quest's
  /// Location.
  /// </summary>
  public void OnLocationChanged(string _newLocation) {
    if (m_RunningTask != null && m_eQuestState == EQUESTSTATE.DO_TASK) {
      m_RunningTask.OnLocationChanged(_newLocation);
    }

    if (m_RunningQuest != null && m_eQuestState == EQUESTSTATE.START_QUEST_DELAYED && _newLocation == m_RunningQuest.Location) {
      ChangeQuestState(EQUESTSTATE.START_NEXT_TASK);
    }
  }
}
