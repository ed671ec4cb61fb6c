/*
 * Data object naming an audio clip. Play, Stop and IsPlaying pass that name to the audio manager;
 * they do nothing or report false when there is no manager or no name is set.
 */
using System;
using UnityEngine;

[Serializable]
public class CSoundObject : CDataObject
{
    [SerializeField]
    private string m_SoundFile = null;
    public CSoundObject()
    {

    }

    #region implemented abstract members of CBaseObject

    public string SoundFile
    {
        get { return m_SoundFile; }
        set { m_SoundFile = value; }
    }

    public bool Play()
    {
        if (CAudioManager.Instance == null)
        {
            return false;
        }
        if (!IsSfxSet)
        {
            return false;
        }
        return CAudioManager.Instance.Play(m_SoundFile);
    }

    public void Stop()
    {
        if (CAudioManager.Instance == null)
        {
            return;
        }
        if (!IsSfxSet)
        {
            return;
        }
        CAudioManager.Instance.Stop(m_SoundFile);
    }

    public bool IsPlaying
    {
        get
        {
            if (CAudioManager.Instance == null)
            {
                return false;
            }
            if (!IsSfxSet)
            {
                return false;
            }
            // Like Play and Stop, this checks that the audio manager exists.
            return CAudioManager.Instance.IsPlaying(m_SoundFile);
        }
    }

    public bool IsSfxSet
    {
        get { return !string.IsNullOrEmpty(m_SoundFile); }
    }

    /// <summary>
    /// Clearing the name makes IsSfxSet false, so later Play, Stop and IsPlaying calls do nothing.
    /// </summary>
    public virtual void ClearObject()
    {
        m_SoundFile = null;
    }

    public bool IsValidDrop(GameObject _obj, bool bAssign)
    {
        if (_obj == null)
        {
            return false;
        }
        // Needs an AudioSource with a clip plus a CCategorizedAudio component. When bAssign is
        // true, the clip's name is stored, not the game object's name; with bAssign false the
        // object is only tested.
        if (_obj.GetComponent<AudioSource>() != null && _obj.GetComponent<AudioSource>().clip != null && _obj.GetComponent<CCategorizedAudio>() != null)
        {
            if (bAssign == true)
                SoundFile = _obj.GetComponent<AudioSource>().clip.name;
            return true;
        }
        return false;
    }
    #endregion
}
