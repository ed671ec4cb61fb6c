/*
 * Loads and starts a minigame chosen by a numeric id, and tracks its startup.
 * CLogicMinigameBaseParams carries the id, which TranslateIdentifierToId can parse from the
 * identifier string. OnLoad picks the scene from the id, and OnStart adds the matching HUD logic
 * and listens to it. OnUpdate then waits for that HUD to report started, clears the loading
 * screens and keeps the HUD visible.
 */
using UnityEngine;
using System;

namespace LanviVia
{
    public class CLogicMinigameBaseParams : CLogicParams
    {
		public void TranslateIdentifierToId()
		{
			// Strips the 12-character "GameStateMG_" prefix and parses the rest, so
			// "GameStateMG_13" gives 13 and "GameStateMG_x" gives -1. An identifier without the
			// prefix leaves iMinigameId unchanged.
			if ( m_Identifier.StartsWith("GameStateMG_") )
				{
				string _sMiniGameId = m_Identifier.Remove(0,12);
				if ( ! int.TryParse( _sMiniGameId , out iMinigameId ) )
					iMinigameId = -1;
				}
		}
        /// <summary>
        /// -1 means no id was parsed; OnStart sends it to the default HUD case.
        /// </summary>
        public int iMinigameId= -1;
    }

    public class CLogicMinigameBase : CLogic, IDralaviaEventListener
    {
        /// <summary>
        /// Startup stages stepped by OnUpdate: NONE until OnStart, WAIT_FOR_INIT until the HUD
        /// reports started, HIDE_LOADING for one update, then STARTED.
        /// </summary>
        private enum eMinigameLogicState
        {
            NONE = -1,
            WAIT_FOR_INIT = 0,
            HIDE_LOADING,
            STARTED
        }

        private CGuiHudMinigameBase m_HudMinigameBase;
        eMinigameLogicState m_eState = eMinigameLogicState.NONE;
        CLogicMinigameBaseParams m_params = new CLogicMinigameBaseParams();

        /// <summary>
        /// Reads the HUD's started flag, so it needs m_HudMinigameBase, which only OnStart assigns.
        /// </summary>
        private bool CheckGuiReady()
        {
            if (!m_HudMinigameBase.m_bStarted)
                return false;           

            return true;
        }

        /// <summary>
        /// Becomes true only after OnUpdate has cleared the loading screens.
        /// </summary>
        public bool IsMinigameReady
        {
            get
            {
                return m_eState == eMinigameLogicState.STARTED;
            }
        }

        public override void OnParams(CLogicParams _Params)
        {
            base.OnParams( _Params );

            // Null params throw here, because OnLoad and OnStart read the id from this object.
            if( _Params == null )
                throw new Exception("CLogicMinigameBase needs params!");

            m_params = _Params as CLogicMinigameBaseParams;
        }

        public override void OnLoad()
        {
            CDralaviaDebug.Log("Minigame id:" + m_params.iMinigameId);
			// Each listed id gets a two-digit scene name: 7 gives "mg07" and 13 gives "mg13". Ids
			// such as 6, 8, 12 and 16 leave base.Scene unchanged before base.OnLoad runs.
			switch (m_params.iMinigameId)
            {
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 7:
                case 9:
                case 10:
                case 11:
                case 13:
                case 14:
                case 15:
                case 17:
                case 18:
                case 19:
                case 20:
				base.Scene = string.Format("mg{0:00}", m_params.iMinigameId);
                    break;
            }

            base.OnLoad();
        }

        public override void OnStart()
        {
            // Ids map in pairs to a HUD logic type, and each HUD gets the same params. Ids outside
            // these cases, including -1, get the plain CGuiHudMinigameBase.
            switch (m_params.iMinigameId)
            {

                case 1:
                case 15:	//CHudMinigame_Defense test
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_Defense>(m_params);
                    break;
                case 2:
                case 18:	//CHudMinigame_Match3 test
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_Match3>(m_params);
                    break;
                case 3:
                case 5:
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_ObjectPlace>(m_params);
                    break;
                case 13:
                case 17:
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_PaperToss>(m_params);
                    break;
                
                case 4:
                case 14:  //CHudMinigame_Gyroscope test
                        m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_Gyroscope>(m_params);
                    break;

                case 6:
                case 16:
                     m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_DragDrop>(m_params);
                    break;
                case 7:
                case 11:
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_Click>(m_params);
                    break;
                case 8:
                case 12:
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_Puzzle>(m_params);
                    break;
                case 9:
                case 19:
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_Memory>(m_params);
                    break;
                case 10:
                case 20:
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CHudMinigame_JumpUp>(m_params);
                    break;
                default:
                    CDralaviaDebug.Log("Start Default Dummy Minigame Logic: " + m_params.iMinigameId);
                    m_HudMinigameBase = CLogicManager.Instance.AddLogic<CGuiHudMinigameBase>(m_params);
                    break;

            }

            // Registering here lets the HUD's events reach OnDralaviaEvent. WAIT_FOR_INIT is set
            // last, and OnUpdate does nothing while the state is still NONE.
            m_HudMinigameBase.AddDralaviaEventListener(this);
            base.OnStart();
            m_eState = eMinigameLogicState.WAIT_FOR_INIT;
        }

        public override CLogicResult OnRemove()
        {
            return base.OnRemove();
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            switch (m_eState)
            {
                case eMinigameLogicState.WAIT_FOR_INIT:
                    if (this.CheckGuiReady())
                    {                        
                        this.Initialize();
                    }
                    break;

                // Runs for exactly one update after Initialize, so the loading screens are
                // destroyed once.
                case eMinigameLogicState.HIDE_LOADING:
                    {
                        // Stop Loading Screen
                        CLogicLoading.DestroyAllLoadingStates();                        
                        m_eState = eMinigameLogicState.STARTED;
                    }
                    break;
                case eMinigameLogicState.STARTED:
                    {
                        // Visibility is set again on every update while started.
                        m_HudMinigameBase.SetVisible(true);
                    }
                    break;
            }
        }

        private void Initialize()
        {

            // Calls made outside WAIT_FOR_INIT cannot move the state.
            if (m_eState != eMinigameLogicState.WAIT_FOR_INIT)
                return;

            // change state
            m_eState = eMinigameLogicState.HIDE_LOADING;
        }

        /// <summary>
        /// Receives events from the HUD logic registered in OnStart. They are ignored here, and
        /// derived classes can override this.
        /// </summary>
        public virtual void OnDralaviaEvent(object aSource, int aEventId, object aEventData)
        {
        }
    }
}
