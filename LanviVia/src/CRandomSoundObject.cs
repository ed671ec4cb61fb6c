/*
 * Data object that stores the name of a sound, set by dropping a game object with a CRandomAudio
 * component onto it.
 */
using System;
using UnityEngine;

[Serializable]
public class CRandomSoundObject : CDataObject
{
    [SerializeField]
    private string m_SoundFile = null;
    public CRandomSoundObject()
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
        return false;
    }

    public void Stop()
    {
        if (CAudioManager.Instance == null)
        {
            return;
        }
    }

    public bool IsPlaying
    {
        get
        {
            if (!IsSfxSet)
            {
                return false;
            }
            return false;
        }
    }

    /// <summary>
    /// A null or empty name counts as unset, and ClearObject returns the object to that state.
    /// </summary>
    public bool IsSfxSet
    {
        get { return !string.IsNullOrEmpty(m_SoundFile); }
    }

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
        // Only objects carrying CRandomAudio are accepted. With bAssign false this just tests the
        // drop; with true it also stores the component's name, which in Unity is the game object's
        // name.
        if (_obj.GetComponent<CRandomAudio>() != null)
        {
            if (bAssign == true)
                SoundFile = _obj.GetComponent<CRandomAudio>().name;
            return true;
        }
        return false;
    }
    #endregion
}
