/*
 * A quest task that starts a scene dialog and finishes once that dialog is no longer running. It
 * refers to the dialog through a serialized object uid, which the Dialog property resolves through
 * the base data handler's registry and caches.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Linq.Expressions;
using System;
using LanviVia;

[Serializable]
///<summary>
///Waits for the given dialog to be finished
///</summary>
public class CQuestTaskDialog : CQuestTaskBase
{
   [NonSerialized]
   private CSceneDialog m_Dialog;
   [SerializeField]
   private int m_iObjectUID = -1;

   /// <summary>
   /// Looks up the dialog only while the cache is empty, so a failed lookup is tried again on the
   /// next access.
   /// </summary>
   public CSceneDialog Dialog { get {
       if (m_Dialog == null )
       {
           m_Dialog =CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneDialog>( m_iObjectUID );
       }
       return m_Dialog;
   } }
   
   
   public override void OnSceneChanged()
   {
       base.OnSceneChanged();
   }
   public int ObjectUID { get { return m_iObjectUID; } set { m_iObjectUID = value; } }
    /// <summary>
    /// Reads the cached field rather than the Dialog property, so it relies on StartTask having
    /// already resolved the dialog through Dialog.
    /// </summary>
    public override bool TraceFinished()
    {
        m_bFinished =  ! CDialogController.IsDialogRunning( m_Dialog);
        return IsFinished;
    }
    /// <summary>
    /// When the dialog resolves and a dialog controller exists, this switches the HUD to dialog
    /// mode, hides the cursor and disables triggers before the dialog starts; otherwise the task
    /// starts without opening any dialog.
    /// </summary>
    public override void StartTask()
    {        
        base.StartTask();
        if (Dialog != null && CDialogController.Instance != null )
        {
            //disable quests
            if(CGameManager.Instance != null)
            {
                CGameManager.Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_DIALOG, false );
                CGameManager.Instance.EnableCursor(false, false);
            }
            
            if(CTriggerManager.Instance != null)
            {
                CTriggerManager.Instance.Enabled = false;
            }
            
            CDialogController.Instance.StartDialog(Dialog);
        }
    }
}
