/*
 * Keeps an ordered, serialized list of scene dialogs and mirrors every entry into the base
 * handler's object registry through AddObject and RemoveObject. After deserialization,
 * DoAfterSerialize registers the loaded dialogs again, because only the list itself is serialized.
 * Scene and location changes run the base handler first and are then passed to every dialog in
 * list order.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;
using System;
using System.Linq;
using UnityEngine;

public class CDialogDataHandler : CBaseDataHandler
{
     [SerializeField]
     private List< CSceneDialog> m_DialogList = new List<CSceneDialog>();
     
     /// <summary>
     /// Should run after loading, so dialogs restored into the list can also be found through the
     /// base registry.
     /// </summary>
     public override void DoAfterSerialize( )
     {
        foreach( CSceneDialog dialog in m_DialogList )
        {
           AddObject(dialog);
        }
     }
    public CDialogDataHandler()
    {
       
    }
    
    public override void OnSceneChanged()
    {
       base.OnSceneChanged();
        foreach(CSceneDialog dialog in m_DialogList)
        {
            dialog.OnSceneChanged();           
        }
    }
     public override void OnLocationChanged( string _newLocation )
     {
        base.OnLocationChanged( _newLocation );
        foreach(CSceneDialog dialog in m_DialogList)
        {
           dialog.OnLocationChanged (_newLocation );
        }
     }
       
    public int NumDialogs { get { return m_DialogList.Count; }}
    
    /// <summary>
    /// Adds the dialog to both the list and the registry, so NumDialogs and registry lookups stay
    /// in step.
    /// </summary>
    public CSceneDialog AddDialog()
    {
       CSceneDialog newDlg = new CSceneDialog();
       m_DialogList.Add(newDlg);
       AddObject(newDlg);
       return newDlg;
    }
    public void RemoveDialog(CSceneDialog _dialog)
    {
       m_DialogList.Remove(_dialog);
       RemoveObject(_dialog);
    }
    /// <summary>
    /// Returns null for out-of-range indices instead of throwing.
    /// </summary>
    public CSceneDialog GetDialog(int _idx)
    {
      if(_idx < 0 || _idx >= m_DialogList.Count)
      {
         return null;
      }
      return m_DialogList[_idx];
    }
    /// <summary>
    /// The moved dialog ends up just before the destination. For [A,B,C], moving C onto B removes
    /// C, which gives [A,B], finds B at 1 and gives [A,C,B]. Moving A onto C gives [B,A,C]. Unknown
    /// dialogs or identical arguments leave the list unchanged.
    /// </summary>
    public void ReorderList(CSceneDialog _toMove, CSceneDialog _dst )
    {
       if(_toMove == _dst)
       {
          return;
       }
       if(!m_DialogList.Contains( _toMove))
       {
          return;
       }
       if(!m_DialogList.Contains(_dst))
       {
          return;
       }
       m_DialogList.Remove(_toMove);
       int dstIdx = m_DialogList.IndexOf(_dst);
       m_DialogList.Insert(dstIdx,_toMove);
    }
}
