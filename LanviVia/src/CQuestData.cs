/*
 * Keeps the tasks of one quest in separate serialized lists, one per concrete task type, and their
 * play order as a separate list of task uids. Adding, inserting and removing a task updates its
 * typed list and the uid order, and registers or unregisters the task with the CQuestDataHandler
 * passed in. Lookups by position (GetTask, GetNextTask, IsFirstTask) read a uid from the order,
 * then scan every typed list through ForeachTask for the object with that uid. DoAfterSerialize
 * registers all loaded tasks with the handler, sets their ParentQuest and appends any uid the
 * order lacks.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class CQuestData : CDataObject
{
    #region Vars
    /// <summary>
    /// Sequence of task uids, where index 0 is the first task. NumTasks, GetTask, GetNextTask and
    /// IsFirstTask work only on this list, so a task whose uid is missing here cannot be reached by
    /// position.
    /// </summary>
    [SerializeField] private List<int> m_TaskOrder = new List<int>();
    /// <summary>
    /// One list per concrete task type. A new task type needs a list here plus a branch in
    /// ForeachTask, AddTask, RemoveTask and InsertTask; without them ForeachTask skips it and the
    /// other three throw.
    /// </summary>
    [SerializeField] private List<CQuestTaskDelay>            m_TaskListDelay = new List<CQuestTaskDelay>();
    [SerializeField] private List<CQuestTaskDialog>           m_TaskListDialog = new List<CQuestTaskDialog>();
    [SerializeField] private List<CQuestTaskEffekt>           m_TaskListEffekt = new List<CQuestTaskEffekt>();
    [SerializeField] private List<CQuestTaskItemCtrl>         m_TaskListItmCtrl = new List<CQuestTaskItemCtrl>();
    [SerializeField] private List<CQuestTaskMapTrigger>       m_TaskListMapTrigger = new List<CQuestTaskMapTrigger>();
    [SerializeField] private List<CQuestTaskMinigame>         m_TaskListMinigame = new List<CQuestTaskMinigame>();
    [SerializeField] private List<CQuestTaskSwitchLocation>   m_TaskListSwitchLocation = new List<CQuestTaskSwitchLocation>();
    [SerializeField] private List<CQuestTaskTrigger>          m_TaskListTrigger = new List<CQuestTaskTrigger>();
    [SerializeField] private List<CQuestTaskCollect>          m_TaskListCollect = new List<CQuestTaskCollect>();
    [SerializeField] private List<CQuestTaskHudCtrl>          m_TaskListHudCtrl = new List<CQuestTaskHudCtrl>();
    [SerializeField] private List<CQuestTaskCharPlacer>       m_TaskListCharPlacer = new List<CQuestTaskCharPlacer>();
    [SerializeField] private List<CQuestTaskLocationAudioUpdate> m_TaskListLocationAudioUpdate = new List<CQuestTaskLocationAudioUpdate>();
    [SerializeField] private string m_LocationLink = "";

    [SerializeField]
    private bool m_bTriggerSaving;
    public bool TriggerSaving {
        get { return m_bTriggerSaving; }
        set { m_bTriggerSaving = value; }
    }
    #endregion
    #region Routinen
    /// <summary>
    /// Runs two passes. The first registers each task with the handler and points it at this quest.
    /// The second appends the uid of any task not yet in m_TaskOrder, in ForeachTask's list order,
    /// so every task in a typed list becomes reachable by index; uids already present keep their
    /// position. A null handler throws here, while the other methods just return.
    /// </summary>
    public void DoAfterSerialize( CQuestDataHandler _handler)
    {
        if( _handler == null ) {
            throw new Exception("DoAfterSerialize handler is null");
        }

        ForeachTask( (_task) => {
            _handler.AddObject(_task);
            _task.ParentQuest = this;
        });

        ForeachTask((_task) => {
            if (!m_TaskOrder.Contains(_task.uid))
            {
                m_TaskOrder.Add(_task.uid);
            }
        });
    }
    /// <summary>
    /// Takes every task out of the handler but leaves the typed lists and the order untouched; a
    /// null handler returns false and does nothing.
    /// </summary>
    public bool Unregister(CQuestDataHandler _handler)
    {
        if (_handler == null)
        {
            return false;
        }

        ForeachTask((_task) => {
            _handler.RemoveObject(_task);
        });
        return true;
    }

    public int NumTasks
    {
        // Counts uid entries, which need not match the total size of the typed lists before
        // DoAfterSerialize has appended missing uids.
        get{ return m_TaskOrder.Count; }
    }
    public string Location {
        get {
            return m_LocationLink;
        }
        set {
            m_LocationLink = value;
        }
    }
    /// <summary>
    /// Matches by uid, not by reference, so a different object with the same uid counts as
    /// contained.
    /// </summary>
    public bool ContainsTask(CQuestTaskBase _task)
    {
        if (_task == null)
        {
            return false;
        }

        bool bResult = false;
        ForeachTask((_taskSearch) => { if (_taskSearch.uid == _task.uid) { bResult = true; } });
        return bResult;
    }

    /// <summary>
    /// Visits the typed lists in a fixed order, delay tasks first and location audio updates last.
    /// The action must not add to or remove from these lists, because modifying a List during
    /// foreach throws.
    /// </summary>
    private void ForeachTask(Action<CQuestTaskBase> _action)
    {
        foreach (var task in m_TaskListDelay) { _action(task); }
        foreach (var task in m_TaskListDialog) { _action(task); }
        foreach (var task in m_TaskListEffekt) { _action(task); }
        foreach (var task in m_TaskListItmCtrl) { _action(task); }
        foreach (var task in m_TaskListMapTrigger) { _action(task); }
        foreach (var task in m_TaskListMinigame) { _action(task); }
        foreach (var task in m_TaskListSwitchLocation) { _action(task); }
        foreach (var task in m_TaskListTrigger) { _action(task); }
        foreach (var task in m_TaskListCollect) { _action(task); }
        foreach (var task in m_TaskListHudCtrl) { _action(task); }
        foreach (var task in m_TaskListCharPlacer) { _action(task); }
        foreach (var task in m_TaskListLocationAudioUpdate) { _action(task); }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Creates a new task through its parameterless constructor and files it by exact type, so a
    /// subclass of a listed type throws. The task gets this quest as ParentQuest, is registered
    /// with the handler and has its uid appended to the end of the order. A type not derived from
    /// CQuestTaskBase leaves addTask null. A null handler returns null.
    /// </summary>
    public CQuestTaskBase AddTask(CQuestDataHandler _handler, Type _type)
    {
        if (_handler == null)
        {
            return null;
        }

        CQuestTaskBase addTask = null;
        if (_type.IsSubclassOf(typeof(CQuestTaskBase)))
        {
            addTask = (Activator.CreateInstance(_type) as CQuestTaskBase);
        }

        if( typeof(CQuestTaskDelay)               == _type ) { m_TaskListDelay.Add((addTask as CQuestTaskDelay));                                              }
        else if( typeof(CQuestTaskDialog)               == _type ) { m_TaskListDialog.Add((addTask as CQuestTaskDialog));                                                      }
        else if( typeof(CQuestTaskEffekt)               == _type ) { m_TaskListEffekt.Add((addTask as CQuestTaskEffekt));                                                      }
        else if( typeof(CQuestTaskItemCtrl)             == _type ) { m_TaskListItmCtrl.Add((addTask as CQuestTaskItemCtrl));                                                   }
        else if( typeof(CQuestTaskMapTrigger)               == _type ) { m_TaskListMapTrigger.Add((addTask as CQuestTaskMapTrigger));                                              }
        else if( typeof(CQuestTaskMinigame)                  == _type ) { m_TaskListMinigame.Add((addTask as CQuestTaskMinigame));                                                      }
        else if( typeof(CQuestTaskSwitchLocation)               == _type ) { m_TaskListSwitchLocation.Add((addTask as CQuestTaskSwitchLocation));                                      }
        else if( typeof(CQuestTaskTrigger)              == _type ) { m_TaskListTrigger.Add((addTask as CQuestTaskTrigger));                                                    }
        else if( typeof(CQuestTaskCollect)              == _type ) { m_TaskListCollect.Add((addTask as CQuestTaskCollect));                                                    }
        else if( typeof(CQuestTaskHudCtrl)              == _type ) { m_TaskListHudCtrl.Add((addTask as CQuestTaskHudCtrl));                                                    }
        else if( typeof(CQuestTaskCharPlacer)           == _type ) { m_TaskListCharPlacer.Add((addTask as CQuestTaskCharPlacer));                                              }
        else if( typeof( CQuestTaskLocationAudioUpdate) == _type ) { m_TaskListLocationAudioUpdate.Add((addTask as CQuestTaskLocationAudioUpdate));                                              }
        else
        {
            throw new Exception("Invalid Type to Add");
        }

 
        if (addTask != null) {
            addTask.ParentQuest = this;
            _handler.AddObject(addTask);
            m_TaskOrder.Add(addTask.uid);
            return addTask;
        }
        return null;
    }
    /// <summary>
    /// Dispatches on the exact runtime type, as AddTask does. _task must be non-null because
    /// GetType is called on it. Only the first occurrence of its uid is removed from the order;
    /// then the handler unregisters the task.
    /// </summary>
    public void RemoveTask(CQuestDataHandler _handler, CQuestTaskBase _task)
    {
        if (_handler == null)
        {
            return;
        }

        var typeOfTask = _task.GetType();
        if (typeof(CQuestTaskDelay) == typeOfTask){ m_TaskListDelay.Remove((_task as CQuestTaskDelay)); }
        else if (typeof(CQuestTaskDialog) == typeOfTask) { m_TaskListDialog.Remove((_task as CQuestTaskDialog)); }
        else if (typeof(CQuestTaskEffekt) == typeOfTask) { m_TaskListEffekt.Remove((_task as CQuestTaskEffekt)); }
        else if (typeof(CQuestTaskItemCtrl) == typeOfTask) { m_TaskListItmCtrl.Remove((_task as CQuestTaskItemCtrl)); }
        else if (typeof(CQuestTaskMapTrigger) == typeOfTask) { m_TaskListMapTrigger.Remove((_task as CQuestTaskMapTrigger)); }
        else if (typeof(CQuestTaskMinigame) == typeOfTask) { m_TaskListMinigame.Remove((_task as CQuestTaskMinigame)); }
        else if (typeof(CQuestTaskSwitchLocation) == typeOfTask) { m_TaskListSwitchLocation.Remove((_task as CQuestTaskSwitchLocation)); }
        else if (typeof(CQuestTaskTrigger) == typeOfTask) { m_TaskListTrigger.Remove((_task as CQuestTaskTrigger)); }
        else if (typeof(CQuestTaskCollect) == typeOfTask) { m_TaskListCollect.Remove((_task as CQuestTaskCollect)); }
        else if (typeof(CQuestTaskHudCtrl) == typeOfTask) { m_TaskListHudCtrl.Remove((_task as CQuestTaskHudCtrl)); }
        else if (typeof(CQuestTaskCharPlacer) == typeOfTask) { m_TaskListCharPlacer.Remove((_task as CQuestTaskCharPlacer)); }
        else if (typeof(CQuestTaskLocationAudioUpdate) == typeOfTask) { m_TaskListLocationAudioUpdate.Remove((_task as CQuestTaskLocationAudioUpdate)); }
        else
        {
            throw new Exception("Invalid Type to Remove");
        }
        
        m_TaskOrder.Remove(_task.uid);
        _handler.RemoveObject(_task);
    }
    /// <summary>
    /// Files an existing task object, for example one taken out by RemoveTask, into its typed list
    /// and appends its uid, which makes it the last task until ReorderList moves it.
    /// </summary>
    public void InsertTask(CQuestDataHandler _handler, CQuestTaskBase _task)
    {
        if (_handler == null)
        {
            return;
        }

        var typeOfTask = _task.GetType();
        if (typeof(CQuestTaskDelay) == typeOfTask){ m_TaskListDelay.Add((_task as CQuestTaskDelay)); }
        else if (typeof(CQuestTaskDialog) == typeOfTask) { m_TaskListDialog.Add((_task as CQuestTaskDialog)); }
        else if (typeof(CQuestTaskEffekt) == typeOfTask) {m_TaskListEffekt.Add((_task as CQuestTaskEffekt)); }
        else if (typeof(CQuestTaskItemCtrl) == typeOfTask) {m_TaskListItmCtrl.Add((_task as CQuestTaskItemCtrl)); }
        else if (typeof(CQuestTaskMapTrigger) == typeOfTask) { m_TaskListMapTrigger.Add((_task as CQuestTaskMapTrigger)); }
        else if (typeof(CQuestTaskMinigame) == typeOfTask) { m_TaskListMinigame.Add((_task as CQuestTaskMinigame)); }
        else if (typeof(CQuestTaskSwitchLocation) == typeOfTask) { m_TaskListSwitchLocation.Add((_task as CQuestTaskSwitchLocation)); }
        else if (typeof(CQuestTaskTrigger) == typeOfTask) { m_TaskListTrigger.Add((_task as CQuestTaskTrigger)); }
        else if (typeof(CQuestTaskCollect) == typeOfTask) { m_TaskListCollect.Add((_task as CQuestTaskCollect)); }
        else if (typeof(CQuestTaskHudCtrl) == typeOfTask) { m_TaskListHudCtrl.Add((_task as CQuestTaskHudCtrl)); }
        else if (typeof(CQuestTaskCharPlacer) == typeOfTask) { m_TaskListCharPlacer.Add((_task as CQuestTaskCharPlacer)); }
        else if (typeof(CQuestTaskLocationAudioUpdate) == typeOfTask) { m_TaskListLocationAudioUpdate.Add((_task as CQuestTaskLocationAudioUpdate)); }
        else
        {
            throw new Exception("Invalid Type to Insert");
        }
    
        m_TaskOrder.Add(_task.uid);
        _handler.AddObject(_task);
    }

    /// <summary>
    /// An index outside 0..NumTasks-1 gives null. Otherwise the uid at that position is resolved by
    /// a full scan; for example, order [7, 3] with index 1 returns the task with uid 3. Throws when
    /// no typed list holds that uid.
    /// </summary>
    public CQuestTaskBase GetTask(int _idx )
    {
 
        if( _idx < 0 || _idx >= m_TaskOrder.Count )
        {
            return null;
        }

        CQuestTaskBase searchResult = null;
        ForeachTask((_task) =>
        {
            if (_task.uid == m_TaskOrder[_idx]) { searchResult = _task; }
        });
        if (searchResult == null)
        {
            throw new Exception("CQuestTaskBase GetTask => idx task not found");
        }

        return searchResult;
    }
    /// <summary>
    /// A task absent from the order has index -1 and so gives false.
    /// </summary>
    public bool IsFirstTask(CQuestTaskBase _curTask)
    {
        if (_curTask == null)
        {
            return false;
        }

        int curIdx = m_TaskOrder.IndexOf(_curTask.uid);
        if (curIdx == 0)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Null returns the first task, or null for an empty quest. Otherwise the method returns the
    /// task that follows _curTask, or null when _curTask is last or not in the order. Example: with
    /// 3 tasks and _curTask at index 2, 2 + 1 &gt; 2 gives null.
    /// </summary>
    public CQuestTaskBase GetNextTask(CQuestTaskBase _curTask )
    {
        if (_curTask == null)
        {
            return GetTask(0);
        }

        {
            int curIdx = m_TaskOrder.IndexOf(_curTask.uid);
            if (curIdx < 0 || curIdx + 1 > m_TaskOrder.Count - 1)
            {
                return null;
            }

            CQuestTaskBase searchResult = null;
            ForeachTask((_task) =>
            {
                if (_task.uid == m_TaskOrder[curIdx + 1]) { searchResult = _task; }
            });
            // Unlike GetTask, a uid that no list resolves yields null here instead of throwing.
            return searchResult;
        }
    }

    /// <summary>
    /// Moves _toMove to the slot just before _dst. The uid is removed first and _dst's index is
    /// looked up afterwards. Example: [A, B, C, D], moving A onto C gives [B, C, D], where C is at
    /// 1, so the result is [B, A, C, D]; moving D onto B gives [A, D, B, C]. If either uid is
    /// missing, nothing changes.
    /// </summary>
    public void ReorderList( CQuestTaskBase _toMove, CQuestTaskBase _dst ) 
    {
        if (_toMove == _dst) { return; }
        if (!m_TaskOrder.Contains(_toMove.uid)) { return; }
        if (!m_TaskOrder.Contains(_dst.uid)) { return; }

        m_TaskOrder.Remove(_toMove.uid);
        int drplIdx = m_TaskOrder.IndexOf(_dst.uid);
        m_TaskOrder.Insert(drplIdx, _toMove.uid);

    }
    #endregion
    #region EventHandler
    public override void OnLocationChanged( string _newLocation ) 
    {
        base.OnLocationChanged(_newLocation);
    }
    #endregion
}
