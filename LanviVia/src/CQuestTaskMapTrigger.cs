/*
 * A quest task that sends the player to a location through the HUD map and finishes once a scene
 * change is traced. StartTask either marks the trace done at once, or sets the map destination,
 * opens the map and disables the trigger manager. NotifyHit then switches scene if one is needed.
 * OnFinishTask returns to the scene and re-enables triggers.
 */
using System;
using UnityEngine;
using LanviVia;

[Serializable]
public class CQuestTaskMapTrigger : CQuestTaskBase
{
    [NonSerialized]
    private bool m_bSceneChangeTraced;
    
    [SerializeField]
    private string m_szLocation = "";
    public string Location { get { return m_szLocation; } set { m_szLocation = value; } }

    public override void OnSceneChanged()
    {
        m_bSceneChangeTraced = true;
        base.OnSceneChanged();
    }

    public override bool TraceFinished()
    {
        // The finished flag is overwritten on each call, so it mirrors the traced flag and does
        // not latch.
        m_bFinished = m_bSceneChangeTraced;
        return IsFinished;
    }

    public override void NotifyHit()
    {
        CGuiHUDAppirator.AppiratorEnabled = false;
        if (CLocationManager.Instance == null)
        {
            m_bSceneChangeTraced = true;
            return;
        }

        // If a switch is needed, completion waits for the OnSceneChanged that follows it.
        // Otherwise the task is done immediately.
        if(CLocationManager.Instance.CheckSceneSwitchNeccessary(Location))
        {
            CLocationManager.Instance.HandleLocationSwitch(Location);
        }
        else
        {
            m_bSceneChangeTraced = true;
        }
    }

    public override void OnFinishTask()
    {
        base.OnFinishTask();
        CGuiHUDAppirator.AppiratorEnabled = false;
        CGameManager.Instance.BackToScene(true);
        
        if (CTriggerManager.Instance != null)
        {
            CTriggerManager.Instance.Enabled = true;
        }
    }

    public override void StartTask()
    {
        base.StartTask();
        CGuiHUDAppirator.AppiratorEnabled = true;
        m_bSceneChangeTraced = false;
        // The task is done at once when no location is set, when the location is not a main scene,
        // or when there is no game manager.
        if(string.IsNullOrEmpty(Location))
            m_bSceneChangeTraced = true;
        else if(!CLocationManager.Instance.IsMainScene(Location))
            m_bSceneChangeTraced = true;
        if(CGameManager.Instance == null)
            m_bSceneChangeTraced = true;
        
        if (!m_bSceneChangeTraced)
        {
            if (CGameManager.Instance.GetHudMap().SetDestinationLocation(Location, this))
            {
                CGameManager.Instance.ChangeToMap(true);
                
                if (CTriggerManager.Instance != null)
                {
                    CTriggerManager.Instance.Enabled = false;
                }
            }
            else
            {
                // If the map rejects the destination, the task stays unfinished and the map is not
                // opened.
                m_bSceneChangeTraced = false;
            }
        }
    }
}
