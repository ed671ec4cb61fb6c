/*
 * Holds three serialized lists of in-scene objects (dialog objects, character objects and effects)
 * and registers each entry with the base handler's object registry. After deserialization the
 * lists are registered again with DoAfterSerialize. On start and on scene change the handler first
 * passes the hook to every object, list by list, and then hides them all. Characters are reset to
 * the default emotion before they are disabled. Each kind has its own add, remove, count and index
 * lookup.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System;
using System.Linq;
using UnityEngine;


public class CInsceneObjectDataHandler : CBaseDataHandler
{
     /// <summary>
     /// Only these lists are serialized, so the base registry has to be rebuilt from them after
     /// loading.
     /// </summary>
     [SerializeField]
     private List< CInsceneDialogObject > m_DialogList = new List<CInsceneDialogObject>();
     [SerializeField]
     private List < CInsceneCharackterObject > m_CharackterList = new List<CInsceneCharackterObject>();
     [SerializeField]
     private List< CInsceneEffect> m_EffectList = new List<CInsceneEffect>();

     /// <summary>
     /// Registers dialogs, then characters, then effects, so the registry receives them in that
     /// order.
     /// </summary>
     public override void DoAfterSerialize( )
     {
        foreach( CInsceneDialogObject dialog in m_DialogList )
        {
           AddObject(dialog);
        }
        foreach(CInsceneCharackterObject character in m_CharackterList)
        {
           AddObject(character);
        }
        foreach(CInsceneEffect effect in m_EffectList)
        {
           AddObject(effect);
        }
     }
     
    public  CInsceneObjectDataHandler()
    {
    }
    
    /// <summary>
    /// The objects' own hooks run before HideAllObjects, so every in-scene object is left disabled
    /// whatever state those hooks set.
    /// </summary>
    public override void OnSceneChanged()
    {
       base.OnSceneChanged();
        foreach(CInsceneDialogObject dialog in  m_DialogList)
        {
           dialog.OnSceneChanged();
        }  
        foreach ( CInsceneCharackterObject character in m_CharackterList )
        {
           character.OnSceneChanged();
        }
        foreach ( CInsceneEffect effect in m_EffectList )
        {
           effect.OnSceneChanged( );
        }
        HideAllObjects();
    }
    /// <summary>
    /// Same order as OnSceneChanged: the base hook runs, then each object's start hook, then
    /// everything is hidden so the scene begins with no visible in-scene objects.
    /// </summary>
    public override void OnStart()
    {
       base.OnStart();
        foreach(CInsceneDialogObject dialog in  m_DialogList)
        {
           dialog.OnStart();
        }  
        foreach ( CInsceneCharackterObject character in m_CharackterList )
        {
           character.OnStart();
        }
        foreach ( CInsceneEffect effect in m_EffectList )
        {
           effect.OnStart();
        }
        HideAllObjects();
    }
    public int       NumInsceneDialogs { get { return m_DialogList.Count; } }
    public int       NumInsceneCharackters { get { return m_CharackterList.Count; } }
    public int       NumInsceneEffect { get { return m_EffectList.Count; } }

    /// <summary>
    /// Creates and registers a new object, but unlike CDialogDataHandler.AddDialog it does not
    /// return it; callers reach it through GetInsceneDialog with the index NumInsceneDialogs - 1.
    /// </summary>
    public void AddInsceneDialog()
    {
        CInsceneDialogObject obj = new CInsceneDialogObject();
        m_DialogList.Add(obj);
        AddObject(obj);
    }
    public void RemoveInsceneDialog(CInsceneDialogObject _dlg)
    {
        m_DialogList.Remove(_dlg);
        RemoveObject(_dlg);
    }

    /// <summary>
    /// Out-of-range indices give null rather than an exception; the character and effect getters
    /// below behave the same way.
    /// </summary>
    public CInsceneDialogObject GetInsceneDialog(int _idx)
    {
        if(_idx < 0 || _idx >= m_DialogList.Count)
        {
            return null;
        }
        return m_DialogList[_idx];
    }
    public void AddInsceneCharackter()
    {
        CInsceneCharackterObject obj = new CInsceneCharackterObject();
        m_CharackterList.Add(obj);
        AddObject(obj);
    }
    public void RemoveInsceneCharackter(CInsceneCharackterObject _char)
    {
        m_CharackterList.Remove(_char);
        RemoveObject(_char);
    }

    public CInsceneCharackterObject GetInsceneCharackter(int _idx)
    {
        if(_idx < 0 || _idx >= m_CharackterList.Count)
        {
            return null;
        }
        return m_CharackterList[_idx];
    }

    public void AddInsceneEffect()
    {
        CInsceneEffect ret = new CInsceneEffect();
        if(ret != null)
        {
            m_EffectList.Add(ret);
            AddObject(ret);
        }
    }
    public void RemoveInsceneEffect(CInsceneEffect _effect)
    {
        m_EffectList.Remove(_effect);
        RemoveObject(_effect);
    }

    public CInsceneEffect GetInsceneEffect(int _idx)
    {
        if (_idx < 0 || _idx >= m_EffectList.Count)
        {
            return null;
        }
        return m_EffectList[_idx];
    }
    /// <summary>
    /// Hides characters, then dialogs, then effects.
    /// </summary>
    public void HideAllObjects()
    {
       HideAllChars();
       HideAllDialogs();
       HideAllEffects();
    }
    /// <summary>
    /// Characters without an attached Object are still disabled; only the emotion reset is skipped
    /// for them.
    /// </summary>
    public void HideAllChars()
    {
        foreach (CInsceneCharackterObject character in m_CharackterList)
        {
            if (character.Object != null)
            {
                // Resets the character to the default emotion so that it shows that emotion the
                // next time it is enabled.
                character.Object.ShowEmotion(CInsceneCharacter.s_szDefaultEmotionName);
            }
            character.Enabled = false;
        }
    }
    public void HideAllDialogs()
    {
       foreach(CInsceneDialogObject dialog in m_DialogList)
       {
         dialog.Enabled = false;
       }
    }
    public void HideAllEffects()
    {
        foreach (CInsceneEffect effect in m_EffectList)
        {
            effect.Enabled = false;
        }
    }
}
