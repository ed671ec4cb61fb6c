/*
 * Drives the loading of a game scene as a state machine that advances in OnUpdate. OnLoad takes
 * the next location file, adds the basic and map HUD logics with this object as listener, and
 * starts loading the InsceneObjects scene additively; OnStart then enters WAIT_FOR_INIT. Updates
 * wait until both HUDs have started and that scene is loaded. Then they report the scene as
 * loaded, reset the HUD mode and, after a short delay, remove the loading screens, after which
 * IsSceneReady is true. OnEnd unloads InsceneObjects.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanviVia
{
    public class CSceneLogicParams : CLogicParams
    {
    }

    public class CSceneLogic : CLogic, IDralaviaEventListener
    {
        /// <summary>
        /// States are listed in the order OnUpdate moves through them; NONE holds until OnStart.
        /// </summary>
        private enum eSceneLogicState
        {
            NONE = -1,
            WAIT_FOR_INIT,
            INITIALIZED,
            HIDE_LOADING,
            STARTED
        }

        /// <summary>
        /// Counted down once per update in HIDE_LOADING; with 3, the loading screens are removed on
        /// the third such update.
        /// </summary>
        private int m_iHideLoadingDelay = 3;
        private eSceneLogicState m_eState = eSceneLogicState.NONE;
        private CSceneLogicParams m_params = new CSceneLogicParams();
        private CGuiHUDBasic m_guiHUDBasic;
        public CGuiHUDBasic GetHudBasic { get { return m_guiHUDBasic; } }

        private CGuiHUDMap m_guiHUDMap;
        public CGuiHUDMap GetHudMap { get { return m_guiHUDMap; } }

        /// <summary>
        /// Checks if the obligatoric gui screens are ready
        /// </summary>
        /// <returns></returns>
        private bool CheckGuiReady()
        {
            // Both HUDs must exist and have started, and InsceneObjects must be loaded, before
            // initialization can go ahead.
            if ((m_guiHUDBasic == null) || (m_guiHUDMap == null))
                return false;

            if (m_guiHUDBasic.m_bStarted == false)
                return false;

            if (m_guiHUDMap.m_bStarted == false)
                return false;

            Scene insceneObjects = SceneManager.GetSceneByName("InsceneObjects");
            if (!insceneObjects.isLoaded)
                return false;

            return true;
        }

        public bool IsSceneReady
        {
            get
            {
                return (m_eState == eSceneLogicState.STARTED);
            }
        }

        public override void OnParams(CLogicParams _Params)
        {
            base.OnParams(_Params);
            // Null params throw. Params of another type leave m_params null, because as yields
            // null when the cast fails.
            if (_Params == null)
            {
                throw new Exception("CSceneLogic needs params!");
            }
            m_params = (_Params as CSceneLogicParams);
        }

        public override void OnLoad()
        {
            Scene = CLocationManager.Instance.NextLocationFile;

            m_guiHUDBasic = CLogicManager.Instance.AddLogic<CGuiHUDBasic>();
            m_guiHUDBasic.AddDralaviaEventListener(this);

            m_guiHUDMap = CLogicManager.Instance.AddLogic<CGuiHUDMap>();
            m_guiHUDMap.AddDralaviaEventListener(this);

            // The scene is loaded additively, so the location scene stays loaded; OnEnd unloads it
            // by the same name.
            SceneManager.LoadSceneAsync("InsceneObjects", LoadSceneMode.Additive);

            base.OnLoad();
        }

        public override void OnStart()
        {
            base.OnStart();
            m_eState = eSceneLogicState.WAIT_FOR_INIT;
            CSoundManager.Instance.ChangeMusicTo(null);
        }

        public override void OnEnd()
        {
            base.OnEnd();
            UnityEngine.SceneManagement.SceneManager.UnloadScene("InsceneObjects");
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
                case eSceneLogicState.WAIT_FOR_INIT:
                    if (CheckGuiReady() == true)
                        Initialize();
                    break;

                // This state runs for one update only: the scene is reported loaded and the HUD
                // mode is reset before the loading delay begins.
                case eSceneLogicState.INITIALIZED:
                    CGameManager.Instance.SceneLoaded();

                    m_guiHUDBasic.ChangeMode(CGuiHUDBasic.eMODE.MODE_NONE, true);

                    m_eState = eSceneLogicState.HIDE_LOADING;
                    break;

                case eSceneLogicState.HIDE_LOADING:
                    m_iHideLoadingDelay--;
                    if (m_iHideLoadingDelay <= 0)
                    {
                        CLogicLoading.DestroyAllLoadingStates();
                        m_eState = eSceneLogicState.STARTED;
                    }
                    break;

                case eSceneLogicState.STARTED:
                    break;
                default:
                    break;
            }
        }

        private void Initialize()
        {
            // This guard keeps the state change from happening in any state other than
            // WAIT_FOR_INIT.
            if (m_eState != eSceneLogicState.WAIT_FOR_INIT)
                return;

            m_eState = eSceneLogicState.INITIALIZED;
        }

        /// <summary>
        /// Required by IDralaviaEventListener. Events from the two HUDs arrive here and are
        /// ignored.
        /// </summary>
        public virtual void OnDralaviaEvent(
            object aSource,
            int aEventId,
            object aEventData)
        {
        }
    }
}
