/*
 * Holds a location's name, parent link, camera and sound setup, and works out which sound set to
 * play from the quest progress. CalcCurrentSoundDefinition first resolves a quest and a task, then
 * lays the matching entries from m_SoundTaskOverrides over the default m_SoundDefinition. Parent
 * locations are looked up by uid through CBaseDataHandler. Scene and location change notices are
 * passed on to the location camera, which stays active only while its own location is the current
 * one.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CLocationBase : CDataObject
{
    public string m_LocationName = "";
    public int m_ParentLocationUid = -1;
    public CSceneCamera m_LocationCamera = new CSceneCamera();
    public CLocationSoundDefinition m_SoundDefinition = new CLocationSoundDefinition();

    /// <summary>
    /// Each entry lists quest or task uids in m_iLinkedQuestTaskIDs, and quest uids and task uids
    /// are matched against the same lists.
    /// </summary>
    public List<CLocationSoundDefinition> m_SoundTaskOverrides = new List<CLocationSoundDefinition>();

    /// <summary>
    /// Returns the first override whose link list contains the uid, so if two entries share a uid
    /// the earlier one wins; returns null when none matches.
    /// </summary>
    private CLocationSoundDefinition GetSoundDefByUID(int uid)
    {
        foreach (CLocationSoundDefinition def in m_SoundTaskOverrides)
            if (def.m_iLinkedQuestTaskIDs.Contains(uid))
                return def;
        return null; 
    }

    /// <summary>
    /// Zieht anhand des momentanen Quests und des aktuellen Tasks eine schön aufgelistete Liste
    /// aller abzuspielenden Sounds aus den Definitionen, nachdem von oben überschriebenen wird.
    /// Ohne Überschreibung der Definition kommt hierbei die Standarddefinition an der Location
    /// a.k.a. m_SoundDefinition heraus, welche immer als Standard genommen wird.
    /// </summary>
    /// <returns>Den aktuell abzupspielenden Sound</returns>
    public CLocationSoundDefinition CalcCurrentSoundDefinition()
    {
        // --------------------------------------------------
        // QUEST & TASK setup
        // --------------------------------------------------
        if (CQuestController.Instance == null)
            return m_SoundDefinition;
        // A quest is resolved in this order: the current quest, then the quest after the last one,
        // then the quest stored in the current profile. A stored uid of -1 selects the quest
        // returned by GetNextQuest(null).
        CQuestData quest = CQuestController.Instance.CurrentQuest;
        if (quest == null)
        {
            if (CQuestController.Instance.LastQuest != null)
                quest = CBaseDataHandler.GetDataHandler<CQuestDataHandler>().GetNextQuest(CQuestController.Instance.LastQuest);
            if (quest == null)
            {
                int questuid = CDralaviaMasterManager.Instance.Get<LanviVia.CPersistenceManager>().GetCurProfile().GetCurQuestUID();
                if (questuid == -1)
                    quest = CBaseDataHandler.GetDataHandler<CQuestDataHandler>().GetNextQuest(null);
                else
                    quest = CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestData>(questuid);
            }
        }
        if (quest == null)
            return m_SoundDefinition;
        // Without a current task, the first task of the resolved quest from GetNextTask(null) is
        // used.
        CQuestTaskBase task = CQuestController.Instance.CurrentTask;
        if (task == null)
        {
            if (task == null)
                task = quest.GetNextTask(null);
        }
        // if no task found, dont bother looking if there is a sound below
        if (task == null)
            return m_SoundDefinition;

        // --------------------------------------------------
        // QUEST - SoundSetup
        // Initialize with QuestSetup or NULL
        // --------------------------------------------------
        CLocationSoundDefinition combinedSoundDefinition = null; // start with null!
        // The quest entry is applied first and the task entry on top, so the task wins for any
        // sound slot it sets. Example: the default has music A and atmo B, the quest entry sets
        // music C and the task entry sets atmo D; the result is music C with atmo D.
        if (quest != null)
        {
            CLocationSoundDefinition questSoundDef = GetSoundDefByUID(quest.uid);
            if (questSoundDef != null)
                combinedSoundDefinition = m_SoundDefinition.GetCombined(questSoundDef);
        }
        // --------------------------------------------------
        // TASK - SoundSetup
        // --------------------------------------------------
        if (task != null)
        {

            CLocationSoundDefinition taskSoundDef = GetSoundDefByUID(task.uid);
            if (taskSoundDef != null)
            {
                // If no quest entry matched, the task entry is combined directly onto the default.
                if (combinedSoundDefinition == null)
                    combinedSoundDefinition = m_SoundDefinition.GetCombined(taskSoundDef);
                else
                    combinedSoundDefinition = combinedSoundDefinition.GetCombined(taskSoundDef);
            }
        }

        // --------------------------------------------------
        // Return Sound setup for this task
        // or default if NULL
        if (combinedSoundDefinition != null)
            return combinedSoundDefinition;
        else
            return m_SoundDefinition;
    }

    public CLocationBase GetParentLocation()
    {
        return CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(m_ParentLocationUid);
    }

    public string GetParentLocationName()
    {
        CLocationBase parentloc = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(m_ParentLocationUid);
        if (parentloc != null)
            return parentloc.m_LocationName;
        return "";
    }

    /// <summary>
    /// Names are collected from the parent upward, nearest first, so this location's own name is
    /// not in the list. Locations with empty names are left out, but their parents are still
    /// visited.
    /// </summary>
    public List<string> GetParentLocationNameList()
    {
        CLocationBase parentloc = GetParentLocation();
        List<string> list = new List<string>();
        if (parentloc != null)
            GetParentLocationNameListRec(ref list, parentloc);

        return list;
    }

    private void GetParentLocationNameListRec(ref List<string> _list, CLocationBase _loc)
    {
        if (_loc == null)
            return;
        if (string.IsNullOrEmpty(_loc.m_LocationName) == false)
            _list.Add(_loc.m_LocationName);
        CLocationBase parentloc = _loc.GetParentLocation();
        if (parentloc != null)
            GetParentLocationNameListRec(ref _list, parentloc);
    }

    public override void OnSceneChanged()
    {
        base.OnSceneChanged();
        if (m_LocationCamera != null)
            m_LocationCamera.OnSceneChanged();
    }

    public override void OnLocationChanged(string _newLocation)
    {
        base.OnLocationChanged(_newLocation);
        if (m_LocationCamera != null)
        {
            m_LocationCamera.OnLocationChanged(_newLocation);
            bool ret = false;
            // The camera object is active only when the new location equals m_LocationName. A null
            // or empty new location switches it off, even when m_LocationName is empty too.
            if (string.IsNullOrEmpty(_newLocation) == false)
                ret = (_newLocation == m_LocationName);

            if (m_LocationCamera.GameObject != null)
                m_LocationCamera.GameObject.SetActive(ret);
        }
    }

    /// <summary>
    /// The new entry starts with no links, so it has no effect on CalcCurrentSoundDefinition until
    /// quest or task uids are added to it.
    /// </summary>
    public CLocationSoundDefinition AddTaskSoundOverride()
    {
        CLocationSoundDefinition def = new CLocationSoundDefinition();
        m_SoundTaskOverrides.Add(def);
        return def;
    }

    public void RemoveTaskSoundOverride(CLocationSoundDefinition _override)
    {
        m_SoundTaskOverrides.Remove(_override);
    }

    public int NumTaskSoundOverrides
    {
        get
        {
            return m_SoundTaskOverrides.Count;
        }
    }

}
