using UnityEngine;
using LanviVia;

[System.Serializable]
public class CQuestTaskHudCtrl : CQuestTaskBase
{
    [SerializeField]
    // local storage of whether to allow movement within current scene if at all
    private bool m_bAllowSubBack = true;
    // getter
    public bool AllowSubBack
    {
        get { return m_bAllowSubBack; }
        set { m_bAllowSubBack = value; }
    }

    //--------------------------------------------------
    public override void StartTask()
    {
        base.StartTask();
        if (CGameManager.Instance != null)
        {
            // The task only pushes the flag to the HUD and then finishes immediately in the same
            // call.
            CGameManager.Instance.GetHudBasic().BackButtonSubAllowed = m_bAllowSubBack;
        }
        m_bFinished = true;
    }
}
