/*
 * Autosave HUD that stays hidden at start and survives scene loads. It exposes a countdown that
 * callers start with StartDelay and poll through IsDelayFinished.
 */
using System;
using UnityEngine;


namespace LanviVia
{
    public class CGuiHUDAutosave : CGuiLogicBase
    {
        float  m_fDelay = 0.0f;

        public bool IsReady()
        {
            return base.m_bStarted;
        }

        public CGuiHUDAutosave() 
        {
            base.GuiScene = "Scn_HudAutosave";
        }

        public override void OnStart()
	    {
            base.OnStart();
            SetVisible(false);
            // Keeps the first screen's object alive across scene changes so the HUD is not rebuilt
            // with each scene.
            MonoBehaviour.DontDestroyOnLoad(GuiScreens[0].gameObject);
	    }

        public override void OnGuiButtonReleased(CGuiButton _Button, System.String _EventIdentifier)
	    {
		    base.OnGuiButtonReleased(_Button, _EventIdentifier);
	    }
        public override void OnUpdate()
	    {
		    base.OnUpdate();

            m_fDelay -= Time.deltaTime;
            // Clamped at zero, so the countdown never goes negative and IsDelayFinished stays true
            // until the next StartDelay.
            if (m_fDelay <= 0)
            {
                m_fDelay = 0;
            }
	    }

        public void StartDelay(float fTime)
        {
            m_fDelay = fTime;
        }

        public bool IsDelayFinished()
        {
            return (m_fDelay <= 0);
        }

    }

}
