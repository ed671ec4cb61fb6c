/*
 * Quest task that re-runs the current location's sound setup when started, then finishes in the
 * same call.
 */
using System;
using UnityEngine;

using LanviVia;

[Serializable]
public class CQuestTaskLocationAudioUpdate : CQuestTaskBase
{
    public override void StartTask()
    {
        base.StartTask();
        if (CLocationManager.Instance != null)
        {
            CLocationManager.Instance.InitLocationSounds(true);
        }
        m_bFinished = true;
    }
}
