using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the ordered list of quests and registers each quest and its tasks with the base handler.
/// </summary>
public class CQuestDataHandler : CBaseDataHandler
{
    [SerializeField]
    private List<CQuestData> m_QuestList = new List<CQuestData>();

    /// <summary>
    /// The quest is registered first, so it has its uid before its tasks are registered.
    /// </summary>
    public override void DoAfterSerialize()
    {
        foreach (CQuestData quest in m_QuestList)
        {
            AddObject(quest);
            quest.DoAfterSerialize(this);
        }
    }

    public override void OnSceneChanged()
    {
        base.OnSceneChanged();
        foreach (CQuestData quest in m_QuestList)
        {
            quest.OnSceneChanged();
        }
    }

    public override void OnLocationChanged(string _newLocation)
    {
        base.OnLocationChanged(_newLocation);
        foreach (CQuestData quest in m_QuestList)
        {
            quest.OnLocationChanged(_newLocation);
        }
    }

    /// <summary>
    /// An index outside the list gives null.
    /// </summary>
    public CQuestData GetQuest(int _idx)
    {
        if (_idx < 0 || _idx >= m_QuestList.Count)
        {
            return null;
        }
        return m_QuestList[_idx];
    }

    /// <summary>
    /// Null gives the first quest; the last quest, or one not in the list, gives null.
    /// </summary>
    public CQuestData GetNextQuest(CQuestData _curQuest)
    {
        if (_curQuest == null)
        {
            return GetQuest(0);
        }
        int curIdx = m_QuestList.IndexOf(_curQuest);
        if (curIdx < 0)
        {
            return null;
        }
        return GetQuest(curIdx + 1);
    }
}
