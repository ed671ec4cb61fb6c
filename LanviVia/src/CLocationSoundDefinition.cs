using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Beinhaltet alle Sounds zu einer Location. 
/// m_JingleFile - beim Betreten der Location einmalig gespielt - bei Musikänderungen überschrieben
/// m_MusicFile - Grundmusik dieser Location
/// m_AtmoFile - Atmo die in der Location zu hören ist
/// m_RndAtmoFile - Zufällige Atmo-Files, die zufällige Sounds abspielen
/// </summary>
[Serializable]
public class CLocationSoundDefinition
{
    #region Variablen
    /// <summary>
    /// Quest UIDs and task UIDs share this one list, so a quest and a task with the same UID would
    /// both match.
    /// </summary>
    public List<int> m_iLinkedQuestTaskIDs = new List<int>();

    public CSoundObject m_JingleFile = new CSoundObject();
    public CSoundObject m_MusicFile = new CSoundObject();
    public CSoundObject m_AtmoFile = new CSoundObject();

    public CRandomSoundObject m_RndAtmoFile = new CRandomSoundObject();
    #endregion

    public void AddQuestLink(CQuestData _quest)
    {
        if (_quest == null)
            return;
        // Duplicate UIDs are ignored, so each UID appears at most once.
        if (m_iLinkedQuestTaskIDs.Contains(_quest.uid))
            return;
        m_iLinkedQuestTaskIDs.Add(_quest.uid);
    }

    public void AddTaskLink(CQuestTaskBase _task)
    {
        if (_task == null)
            return;
        if (m_iLinkedQuestTaskIDs.Contains(_task.uid))
            return;
        m_iLinkedQuestTaskIDs.Add(_task.uid);
    }

    public void RemoveQuestTaskLink(int uid)
    {
        m_iLinkedQuestTaskIDs.Remove(uid);
    }

    public int NumQuestTaskLinks
    {
        get
        {
            return m_iLinkedQuestTaskIDs.Count;
        }
    }

    /// <summary>
    /// Erzeugt eine neue CLocationSoundDefinition, die aus dieser und der Übergebenen Definition Überschrieben wird.
    /// </summary>
    /// <param name="_overrideBy"></param>
    /// <returns></returns>
    public CLocationSoundDefinition GetCombined(CLocationSoundDefinition _overrideBy)
    {
        CLocationSoundDefinition ret = new CLocationSoundDefinition();
        ret.m_AtmoFile = m_AtmoFile;
        ret.m_RndAtmoFile = m_RndAtmoFile;
        ret.m_JingleFile = m_JingleFile;
        ret.m_MusicFile = m_MusicFile;

        if (_overrideBy != null)
        {
            if (_overrideBy.m_AtmoFile.IsSfxSet)
                ret.m_AtmoFile = _overrideBy.m_AtmoFile;
            if (_overrideBy.m_RndAtmoFile.IsSfxSet)
                ret.m_RndAtmoFile = _overrideBy.m_RndAtmoFile;
            if (_overrideBy.m_JingleFile.IsSfxSet)
                ret.m_JingleFile = _overrideBy.m_JingleFile;
            if (_overrideBy.m_MusicFile.IsSfxSet)
                ret.m_MusicFile = _overrideBy.m_MusicFile;
        }
        return ret;
    }

    /// <summary>
    /// This hides object.ToString instead of overriding it, so calls made through an object
    /// reference still use the default text.
    /// </summary>
    public string ToString()
    {
        string ret = "";
        ret += "Atmo: " + (m_AtmoFile.IsSfxSet ? m_AtmoFile.SoundFile : "NotSet") + "\n";
        ret += "RndAtmo: " + (m_RndAtmoFile.IsSfxSet ? m_RndAtmoFile.SoundFile : "NotSet") + "\n";
        ret += "Jingle: " + (m_JingleFile.IsSfxSet ? m_JingleFile.SoundFile : "NotSet") + "\n";
        ret += "Music: " + (m_MusicFile.IsSfxSet ? m_MusicFile.SoundFile : "NotSet");
        return ret;
    }
}
