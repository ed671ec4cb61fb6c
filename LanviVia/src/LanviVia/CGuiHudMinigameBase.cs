/*
 * Runs the shared HUD around one minigame. OnStart loads the prefab for m_Params.iMinigameId under
 * the "Menu" element, looks up the global buttons, win/lose panels and countdown animation, and
 * picks music and ambience for that id. It then enters MG_INIT followed by MG_PLAY_TITLETAKE.
 * ChangeMinigameState does each state's entry work once, while OnUpdate polls timers, audio and
 * input every frame to choose the next transition (title take, short delay, countdown, play, then
 * a win or lose state that waits m_fWinLoosDelay before its popup). Nothing in this class enters
 * MG_PREWIN, MG_WIN or MG_LOOSE; those arrive through the public ChangeMinigameState, and
 * subclasses hook in through OnStartChild, InitMinigameState and InitUseCherryCheat.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanviVia
{
    /// <summary>
    /// Implements IDralaviaEventListener so the request dialog found in OnStart can deliver its
    /// events to OnDralaviaEvent.
    /// </summary>
    public class CGuiHudMinigameBase : CGuiLogicBase, IDralaviaEventListener
    {
        /// <summary>
        /// The declaration order matters. OnUpdate compares states with &gt; MG_INTRO and &lt;=
        /// MG_PLAY, so inserting or reordering members changes when the tutorial is hidden and when
        /// the game camera is driven.
        /// </summary>
        public enum eMINIGAME_STATE
        {
            MG_INIT,
            MG_PLAY_TITLETAKE,
            MG_DELAY_INITIAL_TAKE,
            MG_INTRO,
            MG_COUNTDOWN,

            MG_PLAY,
            // play game
            MG_PREWIN,
            // Win
            MG_WIN,
            // show WinScreen
            MG_WIN_POPUP,
            // Loose
            MG_LOOSE,
            MG_LOOSE_POPUP

        }

        /// <summary>
        /// Which request the dialog is answering. HideCherryRequester and event 100 in
        /// OnDralaviaEvent both reset it to REQUEST_NONE.
        /// </summary>
        private enum REQUEST_MODE
        {
            REQUEST_NONE,
            REQUEST_CHERRY,
            REQUEST_NOCHERRY,
        }
        /// <summary>
        /// Shared countdown in seconds. It is set to 1 on entering MG_DELAY_INITIAL_TAKE and to
        /// m_fWinLoosDelay on entering MG_WIN or MG_LOOSE, decremented in OnUpdate, and clamped to
        /// 0 once it runs out.
        /// </summary>
        private float m_fDelayTimer;

        /// <summary>
        /// Written only at the very end of ChangeMinigameState. During a state's entry work and
        /// InitMinigameState, CurState still reports the previous state.
        /// </summary>
        private eMINIGAME_STATE m_eMinigameState;

        private REQUEST_MODE m_eRequestMode;
        /// <summary>
        /// Filled by OnParams with an as-cast, so it is null when the params are of another type.
        /// OnStart, SetupMusik, SetupAtmo and ChangeMinigameState all read iMinigameId from it.
        /// </summary>
        protected CLogicMinigameBaseParams m_Params;

        /// <summary>
        /// Camera found by the name "cam_mg" and may be absent. Every use checks for null first.
        /// </summary>
        private Camera m_GameCam;

        //Global GUI elements for working games

        private CGuiElement m_WinGame;

        private CGuiElement m_LooseGame;


        // Global Buttons
        private CGuiButton m_pBtnStart;

        private CGuiButton m_pBtnForward;
        internal CGuiButton m_pBtnHelp;

        private CGuiButton m_pBtnPause;

        // Count Down
        private Animation m_aniCountdown;



        // Buttons for Lost Screen
        private CGuiButton m_pBtnRestartWithout;
        private CGuiButton m_pBtnRestartWith;
        private CGuiButton m_pBtnBackToGame;
        private MelveLio.CSuMYesNoDialog m_CherryRequest;

        /// <summary>
        /// Counts entries into MG_LOOSE_POPUP, but only while TimeToHelp is -1. It is reset in
        /// OnStart and not in Restart, so losses accumulate across restarts.
        /// </summary>
        private int m_iTimesLost;

        // Buttons for Winning Screens
        private CGuiButton m_pBtnNext;

        // Tutorial
        // they are used to clarify what this part of the game can do
        protected GameObject m_TutorialObj;
        private CGuiElement m_TutorialElem;

        // Minigame
        // this holds the actual Game
        protected GameObject m_MinigameObj;
        protected CGuiElement m_MinigameElem;

        private bool m_bInitTutorialVis = true;

        /// <summary>
        /// Seconds between entering MG_WIN or MG_LOOSE and showing the matching popup.
        /// </summary>
        private float m_fWinLoosDelay = 2f;

        /// <summary>
        /// Protected sound names so subclasses can replace the shared cues.
        /// </summary>
        protected string m_pSfxPositive = "mg_univ_positive";
        protected string m_pSfxNegative = "mg_univ_negative";
        /// <summary>
        /// MG_WIN and MG_LOOSE play both slots of these arrays; a null slot is skipped by
        /// PlayMGSfx.
        /// </summary>
        protected string[] m_pSfxWin = {"mg_univ_win", null};
        protected string[] m_pSfxLoose = {"mg_univ_loose", null };

        // pause

        private bool m_bPauseActive;

        // audiofeedback

        protected List<string> m_AudioFeedback = new List<string>();
        /// <summary>
        /// While true, MG_PLAY plays a random line from m_AudioFeedback each time
        /// m_fAudioFeedbackTimeTimer drops below zero. The timer is reloaded to
        /// m_fAudioFeedbackTime (15 s) on each play and on entering MG_INIT.
        /// </summary>
        protected bool m_bAudioFeedbackActive = true;
        private float m_fAudioFeedbackTimeTimer;
        private float m_fAudioFeedbackTime = 15f;

        //Help timer programmed
        private float m_fTimeToHelp = -1f;

        /// <summary>
        /// Seconds OnUpdate waits in MG_PLAY_TITLETAKE before it checks the title take audio. It is
        /// the audio start delay plus 0.2.
        /// </summary>
        private float m_fTutDelay;

        /// <summary>
        /// Audio key of the title take, built from the minigame id in OnStart. It is played in
        /// MG_PLAY_TITLETAKE, polled in OnUpdate and stopped by FFORWARD.
        /// </summary>
        private string m_sTutPrefabString;
        /// <summary>
        /// Returns false when no tutorial element is set; otherwise it reflects that element's
        /// Enabled flag.
        /// </summary>
        public bool IsTutorial
        {
            get
            {
                if (m_TutorialElem == null)
                {
                    return false;
                }
                return m_TutorialElem.Enabled;
            }
        }

        public eMINIGAME_STATE CurState
        {
            get { return m_eMinigameState; }
        }

        /// <summary>
        /// Protected so subclasses can arm the timed help; the value -1 is compared exactly, so any
        /// other value counts as armed.
        /// </summary>
        protected float TimeToHelp
        {
            get { return m_fTimeToHelp; }
            set { m_fTimeToHelp = value; }
        }
        /// <summary>
        /// Sets GuiScene to the shared minigame HUD scene. OnStart later looks up every HUD element
        /// by name under GuiScreens[0].
        /// </summary>
        public CGuiHudMinigameBase()
        {
            CSoundManager.Instance.LoadHelpButtonFile(-1);
            GuiScene = "Scn_HudMinigameBase";
        }

        /// <summary>
        /// Rejects null params with an exception. Non-null params of the wrong type leave m_Params
        /// null, which the later reads of iMinigameId do not guard against.
        /// </summary>
        public override void OnParams(CLogicParams _Params)
        {
            base.OnParams(_Params);

            if (_Params == null)
            {
                throw new Exception("CLogicMinigameBase needs params!");
            }

            m_Params = _Params as CLogicMinigameBaseParams;
        }

        /// <summary>
        /// Opens the pause HUD at most once. It returns early when a CGuiHUDPause logic already
        /// exists or m_bPauseActive is set, and the pause HUD gets this object as its callback.
        /// </summary>
        public void ApplicationPause()
        {
            if (CLogicManager.Instance.GetLogic<CGuiHUDPause>() != null ||
                m_bPauseActive)
                return;

            m_bPauseActive = true;

            CGuiPauseParam pauseParam = new CGuiPauseParam();
            pauseParam.m_eMode = CGuiPauseParam.MODE.MODE_MINIGAME;
            pauseParam.m_eCallback = this;
            CLogicManager.Instance.AddLogic<CGuiHUDPause>(pauseParam, true);
        }

        /// <summary>
        /// Clears the guard set by ApplicationPause. Until this runs, every further pause request
        /// from the button or the pause listener is ignored.
        /// </summary>
        public void EndPause()
        {
            m_bPauseActive = false;
        }

        /// <summary>
        /// Hook for subclasses. It runs after the minigame prefab is instantiated and the screen
        /// objects are rebuilt, but before the global buttons and panels are looked up.
        /// </summary>
        public virtual void OnStartChild()
        {}

        public override void OnStart()
        {
            // Find needed Objects

            CGuiElement menu = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Menu").GetComponent<CGuiElement>();



            UnityEngine.Object obj = null;

            // The game camera starts inactive. OnUpdate and the MG_PLAY entry turn it on once no
            // tutorial is visible.
            GameObject camGO = GameObject.Find("cam_mg");

            if (camGO != null)
            {
                m_GameCam = camGO.GetComponent<Camera>();
            }

            if (m_GameCam != null)
            {
                m_GameCam.gameObject.SetActive(false);
            }

            m_iTimesLost = 0;

            // case 1 taktgefühl && herzschlag haben einen zusätzlichen tut
            // case 14 fehlerhören hat auch einen zusätzlichen tut
            // case 20 auch zusätzlicher tut
            string stringBuilder = "";

            // Ids 1, 4, 10, 14 and 20 use the "b" take variant. For id 4 the format gives
            // "mgt04b_erz", and for id 7 it gives "mgt07_erz", since {0:00} pads to two digits.
            switch (m_Params.iMinigameId)
            {
                case 1:
                case 4:
                case 10:
                case 14:
                case 20:
                    stringBuilder+=("mgt{0:00}b_erz");

                    break;

                default:
                    stringBuilder+="mgt{0:00}_erz";
                    break;
            }

            m_sTutPrefabString = string.Format(stringBuilder, m_Params.iMinigameId);

            //Prepare Audio Feedback

            for (int i = 1; i <= 8; i++)
            {
                m_AudioFeedback.Add(string.Format("mg_all_{0:00}_jus 1", i));
                m_AudioFeedback.Add(string.Format("mg_all_{0:00}_pet 1", i));
                m_AudioFeedback.Add(string.Format("mg_all_{0:00}_bob 1", i));
            }

            // Instantiate Tutorial and Minigame as Childs of MenuObject
            obj = Resources.Load(string.Format("prefabs/mg{0:00}", m_Params.iMinigameId));

            if (obj != null)
            {
                m_MinigameObj = UnityEngine.Object.Instantiate(obj) as GameObject;

                if (menu != null && m_MinigameObj != null)
                {
                    m_MinigameObj.transform.parent = menu.transform;
                }

                m_MinigameObj.transform.localPosition = new Vector3(0, 0, -400);
                if (m_MinigameObj == null)
                {
                    CDralaviaDebug.Log("Minigame Prefab Instantiate failed");
                }
                else
                {
                    m_MinigameElem = m_MinigameObj.GetComponent<CGuiElement>();
                    m_MinigameObj.SetActive(true);
                }
            }
            else
            {
                CDralaviaDebug.Log("Minigame Prefab Load Failed");
            }

            // The rebuild follows the parenting so it sees the new minigame objects, and it comes
            // before OnStartChild so subclasses work with the rebuilt screen.
            GuiScreens[0].RebuildScreenObjects();
            OnStartChild();

            // setup global Objects
            m_WinGame = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "WinGame").GetComponent<CGuiElement>();
            m_LooseGame =
                CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "LooseGame").GetComponent<CGuiElement>();



            //Buttons
            m_pBtnStart = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Start").GetComponent<CGuiButton>();
            // Every global button starts disabled. The identifier strings set here are the ones
            // matched in OnGuiButtonReleased.
            SetButtonEnabled(m_pBtnStart, false);
            SetButtonIdentifier(m_pBtnStart, "START");

            m_pBtnHelp = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Help").GetComponent<CGuiButton>();
            SetButtonEnabled(m_pBtnHelp, false);
            SetButtonIdentifier(m_pBtnHelp, "HELP");

            m_pBtnPause = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_pause").GetComponent<CGuiButton>();
            SetButtonEnabled(m_pBtnPause, false);
            SetButtonIdentifier(m_pBtnPause, "PAUSE");

            // Scale HelpButton to 0

            m_pBtnHelp.transform.localScale = Vector3.zero;


            m_pBtnForward =
                CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_FForward").GetComponent<CGuiButton>();
            SetButtonEnabled(m_pBtnForward, false);

            SetButtonIdentifier(m_pBtnForward, "FFORWARD");

            //countdown
            GameObject countdown = GameObject.Find("Countdown");
            // The countdown animation may be missing. In that case MG_COUNTDOWN jumps straight to
            // MG_PLAY.
            m_aniCountdown = countdown == null ? null : countdown.GetComponent<Animation>();


            m_pBtnRestartWithout =
                CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Restart").GetComponent<CGuiButton>();
            SetButtonEnabled(m_pBtnRestartWithout, false);

            SetButtonIdentifier(m_pBtnRestartWithout, "RESTART");
            m_pBtnRestartWith =
                CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Restart_W").GetComponent<CGuiButton>();
            SetButtonEnabled(m_pBtnRestartWith, false);

            SetButtonIdentifier(m_pBtnRestartWith, "RESTART_WITH");
            m_pBtnBackToGame =
                CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_BackToGame").GetComponent<CGuiButton>();
            SetButtonEnabled(m_pBtnBackToGame, false);

            SetButtonIdentifier(m_pBtnBackToGame, "BACKTOMENU");

            m_pBtnNext = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Next").GetComponent<CGuiButton>();
            SetButtonEnabled(m_pBtnNext, false);
            SetButtonIdentifier(m_pBtnNext, "NEXTTASK");

            // intelligent cherries
            m_CherryRequest = FindElement("Request") as MelveLio.CSuMYesNoDialog;
            m_CherryRequest.AddDralaviaEventListener(this);
            // Activate collider
            CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Request").SetActiveRecursively(true);
            m_CherryRequest.Hide();

            base.OnStart();
            // The pause listener in the scene, if any, is given this object as its callback.
            CApplicationPauseListener listener = UnityEngine.Object.FindObjectOfType<CApplicationPauseListener>();
            if (listener != null)
            {
                listener.m_callback = this;
            }

            // Init Sound

            SetupMusik();
            SetupAtmo();

            // Init states


            ChangeMinigameState(eMINIGAME_STATE.MG_INIT);

            ChangeMinigameState(eMINIGAME_STATE.MG_PLAY_TITLETAKE);
        }

        /// <summary>
        /// Clears the current music, then chooses a track by minigame id. Ids not listed get the
        /// default track, and MG_INIT may later swap in a jingle for some ids.
        /// </summary>
        private void SetupMusik()
        {
            CSoundManager.Instance.ChangeMusicTo(null);

            String musicFile = null;

            switch (m_Params.iMinigameId)
            {
                case 14: // fehlerhören DDFK arrangement
                    musicFile = "msc_ddfk_mg_1_DDFK2";
                    break;
                case 2: // Vernuftradio
                case 3:
                case 5:
                case 6:
                case 16: // db hören
                case 18: // Geschichten-Stafette
                    musicFile = "msc_ddfk_mg_2";
                    break;
                case 17:
                    musicFile = "msc_mg17_ddfk2";
                    break;
                case 20:
                    musicFile = "msc_ddfk_mg_final_1_DDFK2";
                    break;
                default:
                    musicFile = "msc_ddfk_mg_1";
                    break;
            }

            CSoundManager.Instance.ChangeMusicTo(musicFile);
        }

        /// <summary>
        /// Picks one or two ambience layers by id; ids 4 and 14 get a second layer. Ids 8, 11, 12
        /// and 19 also start a one-off random audio. Unlisted ids pass a null first layer to
        /// PlayAtmo.
        /// </summary>
        private void SetupAtmo()
        {
            CSoundManager.Instance.DestroyAtmo();

            String atmoFile = null;
            String atmo2File = null;

            switch (m_Params.iMinigameId)
            {
                case 14: // Fehlerhören
                    atmoFile = "mg_atmo_1_3_5_18_20_26";
                    atmo2File = "mg_atmo_8_9_15_23";
                    break;
                case 5: // Rettung
                    atmoFile = "mg_atmo_single_5_DDFK2";
                    break;
                case 1: // Taktgefühl
                case 6: // Rattekämpez
                case 7: // Takthören
                case 10: // Takt Aufnehmen
                    atmoFile = "mg_atmo_1_5_6_7_10_DDFK2";
                    break;
                case 2: // Vernunftung
                    atmoFile = "mg_atmo_2_8_DDFK2";
                    break;
                case 8: // ankerbringen
                    atmoFile = "mg_atmo_2_8_DDFK2";
                    CSoundManager.Instance.PlayRandomAudio("SC05_Promenade");
                    break;
                case 3: // Puzzle
                    atmoFile = "mg_atmo_3_12_DDFK2";
                    break;
                case 12: // Cofefekanne
                    atmoFile = "mg_atmo_single_12_DDFK2";
                    CSoundManager.Instance.PlayRandomAudio("SC00_U1_Kaffekanne");
                    break;
                case 15: // Wortverbindungen
                case 17: // Großmutter-Eichhörnchen-Mord
                    atmoFile = "mg_atmo_15_17_DDFK2";
                    break;
                case 20: 
                    atmoFile = "mg_atmo_20_DDFK2";
                    break;
                case 4: // Herzschlag
                    atmoFile = "mg_atmo_7_17_25";
                    atmo2File = "sfx_atmo_sc06";
                    break;
                case 9: // Opa Baumstamm
                    atmoFile = "mg_atmo_single_9_DDFK2";
                    break;
                case 11: // Arbeitsteilung
                    atmoFile = "mg_atmo_single_11_DDFK2";
                    CSoundManager.Instance.PlayRandomAudio("SC01_U2_Lager");
                    break;
                case 13: // Choreohören
                    atmoFile = "mg_atmo_single_13_DDFK2";
                    break;
                case 16: // db hören
                    atmoFile = "mg_atmo_single_16_DDFK2";
                    break;
                case 18: // geschichten stafette
                    atmoFile = "mg_atmo_single_18_DDFK2";
                    break;
                case 19: // Abgleich
                    atmoFile = "mg_atmo_single_19_DDFK2";
                    CSoundManager.Instance.PlayRandomAudio("SC09_U5_Umkleide_vollePlatz");
                    break;
            }

            CSoundManager.Instance.PlayAtmo(atmoFile, atmo2File);
        }

        /// <summary>
        /// Routes the identifiers assigned in OnStart; unknown identifiers fall through. The base
        /// handler always runs afterwards. FFORWARD stops the title take, so the next OnUpdate in
        /// MG_PLAY_TITLETAKE sees it not playing and moves on.
        /// </summary>
        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            if (_EventIdentifier.Equals("HELP"))
            {
                CAudioManager.Instance.Play("sfx_me_button_help_use");

            }
            else if (_EventIdentifier.Equals("FFORWARD"))
            {
                CAudioManager.Instance.Stop(m_sTutPrefabString);
            }
            else if (_EventIdentifier.Equals("NEXTTASK"))
            {
                CGameManager.Instance.MinigameFinished();
            }
            else if (_EventIdentifier.Equals("PAUSE"))
            {
                ApplicationPause();
            }
            else if (_EventIdentifier.Equals("START"))
            {
                ChangeMinigameState(eMINIGAME_STATE.MG_COUNTDOWN);
            }
            else if (_EventIdentifier.Equals("RESTART"))
            {
                Restart(false);
            }
            else if (_EventIdentifier.Equals("RESTART_WITH"))
            {
                ShowCherryRequester();
            }
            else if (_EventIdentifier.Equals("BACKTOMENU"))
            {
                CGameManager.Instance.BackToMenu(false);
            }

            base.OnGuiButtonReleased(_Button, _EventIdentifier);
        }

        /// <summary>
        /// Runs every frame. It eases the help button's scale, keeps the tutorial and camera in
        /// step with the state, then advances timed states; MG_INTRO and MG_PREWIN have no case and
        /// wait for an outside transition.
        /// </summary>
        public override void OnUpdate()
        {
            base.OnUpdate();
            // Update HelpButton Scale to standard Scale of 1
            m_pBtnHelp.transform.localScale = Vector3.MoveTowards(m_pBtnHelp.transform.localScale, Vector3.one, Time.deltaTime*4);


            // From MG_COUNTDOWN onward the tutorial element is forced off every frame.
            if (m_eMinigameState > eMINIGAME_STATE.MG_INTRO)
            {
                SetElementEnabled(m_TutorialElem, false);
            }

            // Up to and including MG_PLAY, the camera is on only while no tutorial is showing.
            // Later states switch it off in their entry work.
            if (m_eMinigameState <= eMINIGAME_STATE.MG_PLAY
                && m_GameCam!=null)
            {
                if (m_TutorialElem == null)
                {
                    m_GameCam.gameObject.SetActive(true);
                }
                else
                {
                    m_GameCam.gameObject.SetActive(!m_TutorialElem.Enabled);
                    
                }
            }

            switch (m_eMinigameState)
            {
                case eMINIGAME_STATE.MG_COUNTDOWN:
                    // m_aniCountdown is non-null here. Without it, ChangeMinigameState moves on to
                    // MG_PLAY and returns before MG_COUNTDOWN is ever stored.
                    if (!m_aniCountdown.isPlaying)
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_PLAY);
                    }
                    break;

                // Waits m_fTutDelay (for id 11 that is 4 + 0.2 = 4.2 s). The back key then jumps
                // to MG_INTRO. Otherwise the state advances once the take audio is no longer
                // playing, whether it finished, was skipped or failed to start.
                case eMINIGAME_STATE.MG_PLAY_TITLETAKE:
                    {
                        // if at least one of the helpers has a delay between taketitledisplay and message start
                        // delay the helpers
                        // this behavior is only allowed for helpers 8,9,11,12,19
                        //For all other games, the delay is always zero
                        m_fTutDelay -= Time.deltaTime;
                        if (m_fTutDelay >= 0)
                        {
                            break;
                        }

                        if (CInputManager.IsBackKeyReleased())
                        {
                            ChangeMinigameState(eMINIGAME_STATE.MG_INTRO);
                            break;
                        }


                        // don't wait for audio if its not playing and show the start
                        if (!CAudioManager.Instance.IsPlaying(m_sTutPrefabString))
                        {
                            CDralaviaDebug.Log("Not playing");
                            ChangeMinigameState(eMINIGAME_STATE.MG_DELAY_INITIAL_TAKE);
                        }
                        break;
                    }
                // Holds for at least the 1 s set on entry. After that a click, the back key, or
                // the end of the help button sound disables the skip button and starts the
                // countdown.
                case eMINIGAME_STATE.MG_DELAY_INITIAL_TAKE:
                    m_fDelayTimer -= Time.deltaTime;
                    if (m_fDelayTimer > 0)
                    {
                        break;
                    }
                    m_fDelayTimer = 0;

                    if (CSoundManager.Instance.IsHelpButtonSoundPlaying() == false
                        || Input.GetMouseButtonDown(0)
                        || CInputManager.IsBackKeyReleased()
                        )
                    {
                        SetButtonEnabled(m_pBtnForward, false);
                        ChangeMinigameState(eMINIGAME_STATE.MG_COUNTDOWN);
                    }

                    break;

                // After m_fWinLoosDelay (2 s) the win popup opens; MG_LOOSE below works the same
                // way for the lose popup.
                case eMINIGAME_STATE.MG_WIN:
                    m_fDelayTimer -= Time.deltaTime;
                    if (m_fDelayTimer > 0)
                    {
                        break;
                    }
                    m_fDelayTimer = 0;

                    ChangeMinigameState(eMINIGAME_STATE.MG_WIN_POPUP);
                    break;

                case eMINIGAME_STATE.MG_LOOSE:
                    m_fDelayTimer -= Time.deltaTime;
                    if (m_fDelayTimer > 0)
                    {
                        break;
                    }
                    m_fDelayTimer = 0;

                    ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE_POPUP);
                    break;

                // The help countdown runs only while timed help is armed and the button is not yet
                // rendered. With TimeToHelp at 30, the button appears after 30 s of MG_PLAY with
                // its appear sound, starting at zero scale.
                case eMINIGAME_STATE.MG_PLAY:
                    if (TimeToHelp != -1f && m_pBtnHelp.RenderActive == false)
                    {
                        TimeToHelp -= Time.deltaTime;

                        if (TimeToHelp < 0f)
                        {
                            m_pBtnHelp.RenderActive = true;
                            SetButtonEnabled(m_pBtnHelp, true);

                            // Scale button to zero; upate will steer SclaeTo 1

                            m_pBtnHelp.transform.localScale = Vector3.zero;

                            CAudioManager.Instance.Play("sfx_me_button_help_appear");
                        }
                    }
                    if (m_bAudioFeedbackActive)
                    {
                        m_fAudioFeedbackTimeTimer -= Time.deltaTime;
                        if (m_fAudioFeedbackTimeTimer < 0)
                        {
                            // The integer overload of Random.Range excludes its upper bound, so
                            // with 24 entries the index falls in 0 to 23.
                            CAudioManager.Instance.Play(m_AudioFeedback[UnityEngine.Random.Range(0, m_AudioFeedback.Count)]);
                            m_fAudioFeedbackTimeTimer = m_fAudioFeedbackTime;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Re-enters MG_INIT to hide panels and buttons and reset the feedback timer, then restarts
        /// from the title take. The subclass cheat hook runs between the two, so it acts on the
        /// freshly reset game.
        /// </summary>
        public void Restart(bool bWithCherry)
        {
            m_bInitTutorialVis = false;

            // Re-set Minigame
            ChangeMinigameState(eMINIGAME_STATE.MG_INIT);

            if (bWithCherry)
            {
                InitUseCherryCheat();
            }

            // Show Tutorial / Minigame
            ChangeMinigameState(eMINIGAME_STATE.MG_PLAY_TITLETAKE);
        }

        public eMINIGAME_STATE GetMinigameState()
        {
            return m_eMinigameState;
        }

        /// <summary>
        /// Performs the entry work for the requested state, then calls InitMinigameState, then
        /// stores the state. The order means subclass overrides see the base elements already set
        /// while CurState still reports the old state.
        /// </summary>
        public void ChangeMinigameState(eMINIGAME_STATE state)
        {
            CDralaviaDebug.Log("ChangeMinigameState to: " + state);

            switch (state)
            {
                // Resets everything to a neutral view. The request dialog is hidden with plain
                // restart disabled, and all panels and non-pause buttons are turned off.
                case eMINIGAME_STATE.MG_INIT:

                    SetVisible(true, 0f);

                    HideCherryRequester(false);

                    // Global Orders
                    SetElementEnabled(m_TutorialElem, false);

                    SetElementEnabled(m_WinGame, false);
                    SetElementEnabled(m_LooseGame, false);

                    SetButtonEnabled(m_pBtnStart, false, true);
                    SetButtonEnabled(m_pBtnHelp, false, true);
                    SetButtonEnabled(m_pBtnRestartWithout, false, true);
                    SetButtonEnabled(m_pBtnRestartWith, false, true);
                    SetButtonEnabled(m_pBtnBackToGame, false, true);
                    SetButtonEnabled(m_pBtnNext, false, true);

                    String jingleFileName = null;

                    // Ids 8, 9, 11, 12 and 19 silence the music from SetupMusik and play a jingle
                    // instead. Id 10 and all others keep the current music.
                    switch (m_Params.iMinigameId)
                    {
                        case 9: // Arbeit
                            CSoundManager.Instance.ChangeMusicTo(null);
                            jingleFileName = "msc_jgl_mg09";
                            break;

                        case 8: // Bringen
                            CSoundManager.Instance.ChangeMusicTo(null);
                            jingleFileName = "msc_jgl_porters";
                            break;

                        case 11: // U1
                            CSoundManager.Instance.ChangeMusicTo(null);
                            jingleFileName = "msc_jgl_sc02_u1";
                            break;

                        case 12: // U4
                        case 19: // Umkleide
                            CSoundManager.Instance.ChangeMusicTo(null);
                            jingleFileName = "msc_jgl_sc02_u4";
                            break;
                        case 10: // Takt Aufnehmen Speil
                            break;
                    }

                    if (jingleFileName != null)
                    {
                        CSoundManager.Instance.ChangeMusicToJingleWithoutFade(jingleFileName);
                    }

                    // The timer only counts down in MG_PLAY, so the first feedback line comes 15 s
                    // into play.
                    m_fAudioFeedbackTimeTimer = m_fAudioFeedbackTime;

                    break;


                case eMINIGAME_STATE.MG_PLAY_TITLETAKE:

                    // Activate PauseButton
                    SetButtonEnabled(m_pBtnPause, TimeToHelp == -1f, true);

                    // Ids 8, 9, 12 and 19 delay the take audio by 3 s and id 11 by 4 s; all others
                    // start at once.
                    switch (m_Params.iMinigameId)
                    {
                        case 8:
                        case 9:
                        case 12:
                            // delayed start, just for specific games
                            m_fTutDelay = 3;
                            break;
                        case 19:
                            // delayed start, just for specific games
                            m_fTutDelay = 3;
                            break;
                        case 11:
                            m_fTutDelay = 4;
                            break;
                        default:
                            m_fTutDelay = 0;
                            break;
                    }

                    SetButtonEnabled(m_pBtnForward, true)
                        ;
                    CDralaviaDebug.LogWarning("Playing Tut with delay " + m_fTutDelay);
                    // If the play call fails, only a log follows. Because the take then never
                    // plays, OnUpdate advances as soon as the delay is over.
                    if (!CAudioManager.Instance.Play(m_sTutPrefabString, PlayType.Once, m_fTutDelay))
                    {
                        CDralaviaDebug.Log("Tutorial Prefab Load Failed");
                    }
                    //add an 0.2 sec delay for buffering
                    m_fTutDelay += 0.2f;



                    break;

                // Starts the help button sound and sets the 1 s minimum hold that OnUpdate counts
                // down.
                case eMINIGAME_STATE.MG_DELAY_INITIAL_TAKE:

                    CSoundManager.Instance.PlayHelpButtonSound();
                    m_fDelayTimer = 1;
                    break;

                // Waits here for the START button, which requests MG_COUNTDOWN; OnUpdate has no
                // timed exit from this state.
                case eMINIGAME_STATE.MG_INTRO:
                    // Init Intro
                    // Stop the help Button Sound -> otherwise it would be played after the winning effect
                    CSoundManager.Instance.StopHelpButtonSound();

                    if (CGameManager.Instance != null)
                    {
                        CGameManager.Instance.GetHudCursor().EnableCursor(true, true);
                    }

                    SetElementEnabled(m_WinGame, false);
                    SetElementEnabled(m_LooseGame, false);
                    SetButtonEnabled(m_pBtnStart, true, false);
                    SetButtonEnabled(m_pBtnHelp, false, false);
                    SetButtonEnabled(m_pBtnPause, true, false);

                    break;

              
                // Restarts the countdown animation from its beginning. OnUpdate moves to MG_PLAY
                // once the animation stops playing.
                case eMINIGAME_STATE.MG_COUNTDOWN:

                    if (m_aniCountdown != null)
                    {
                        m_aniCountdown.Rewind();
                        m_aniCountdown.Play();
                        CAudioManager.Instance.Play("mg_univ_mgcountdown_DDFK2");
                    }
                    else
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_PLAY);
                        return;
                    }

                    break;

                // Turns the camera on and clears tutorial, panels and help. The pause button keeps
                // whatever state earlier states gave it.
                case eMINIGAME_STATE.MG_PLAY:

                    if (m_GameCam != null)
                    {
                        m_GameCam.gameObject.SetActive(true);
                    }
                    // Init Game
                    SetElementEnabled(m_TutorialElem, false);

                    SetElementEnabled(m_WinGame, false);
                    SetElementEnabled(m_LooseGame, false);

                    SetButtonEnabled(m_pBtnHelp, false, false);
                    CSoundManager.Instance.StopHelpButtonSound();

                    SetButtonEnabled(m_pBtnStart, false, true);


                    break;

                // Stops the take and help sounds and disables help and pause. No timer is set and
                // OnUpdate has no case, so the state holds until another is requested.
                case eMINIGAME_STATE.MG_PREWIN:

                    // Minigame finished
                    // Reset Background
                    if (m_GameCam != null)
                    {
                        m_GameCam.gameObject.SetActive(false);
                    }
                    SetElementEnabled(m_TutorialElem, false);

                    SetElementEnabled(m_WinGame, false);
                    SetElementEnabled(m_LooseGame, false);

                    // Stop Audios 
                    CSoundManager.Instance.StopTakeFile();
                    CSoundManager.Instance.StopHelpButtonSound();

                    SetButtonEnabled(m_pBtnHelp, false, true);
                    SetButtonEnabled(m_pBtnPause, false, true);

                    break;

                // Stops the timer sound, plays both win cues, and disables Next. The delay set at
                // the end lets OnUpdate open MG_WIN_POPUP after m_fWinLoosDelay.
                case eMINIGAME_STATE.MG_WIN:
                    if (CGameManager.Instance != null)
                    {
                        CGameManager.Instance.GetHudCursor().EnableCursor(true, true);
                    }

                    if (m_GameCam != null)
                    {
                        m_GameCam.gameObject.SetActive(false);
                    }
                    SetElementEnabled(m_TutorialElem, false);

                    SetElementEnabled(m_WinGame, false);
                    SetElementEnabled(m_LooseGame, false);

                    // Stop Audios 
                    CSoundManager.Instance.StopTakeFile();
                    CSoundManager.Instance.StopHelpButtonSound();
                    CAudioManager.Instance.Stop("mg_univ_timer_DDFK2");

                    SetButtonEnabled(m_pBtnHelp, false, true);
                    SetButtonEnabled(m_pBtnPause, false, true);

                    SetButtonEnabled(m_pBtnNext, false, false);

                    for (int i = 0; i < 2; ++i)
                    {
                        PlayMGSfx(m_pSfxWin[i]);
                    }

                    m_fDelayTimer = m_fWinLoosDelay;

                    break;

                // Shows the win panel and enables Next. Its NEXTTASK identifier calls
                // MinigameFinished on the game manager.
                case eMINIGAME_STATE.MG_WIN_POPUP:

                    SetElementEnabled(m_WinGame, true);
                    if (m_GameCam != null)
                    {
                        m_GameCam.gameObject.SetActive(false);
                    }
                    SetButtonEnabled(m_pBtnNext, true, false);

                    break;

                // Mirrors MG_WIN with the lose cues. The restart and back buttons stay disabled
                // until the popup.
                case eMINIGAME_STATE.MG_LOOSE:
                    if (CGameManager.Instance != null)
                    {
                        CGameManager.Instance.GetHudCursor().EnableCursor(true, true);
                    }

                    if (CGameManager.Instance != null)
                    {
                        CGameManager.Instance.GetHudCursor().EnableCursor(true, true);
                    }

                    if (m_GameCam != null)
                    {
                        m_GameCam.gameObject.SetActive(false);
                    }
                    SetElementEnabled(m_TutorialElem, false);

                    SetElementEnabled(m_WinGame, false);
                    SetElementEnabled(m_LooseGame, false);

                    // Stop Audios 
                    CSoundManager.Instance.StopTakeFile();
                    CSoundManager.Instance.StopHelpButtonSound();
                    CAudioManager.Instance.Stop("mg_univ_timer_DDFK2");

                    SetButtonEnabled(m_pBtnHelp, false, true);
                    SetButtonEnabled(m_pBtnPause, false, true);

                    SetButtonEnabled(m_pBtnRestartWithout, false, false);
                    SetButtonEnabled(m_pBtnRestartWith, false, true);
                    SetButtonEnabled(m_pBtnBackToGame, false, true);

                    for (int i = 0; i < 2; ++i)
                    {
                        PlayMGSfx(m_pSfxLoose[i]);
                    }

                    m_fDelayTimer = m_fWinLoosDelay;

                    break;

                // Shows the lose panel and enables plain restart. With timed help off, the help
                // button appears from the third loss on; for example, losses one and two keep it
                // hidden.
                case eMINIGAME_STATE.MG_LOOSE_POPUP:

                    SetElementEnabled(m_LooseGame, true);
                    if (m_GameCam != null)
                    {
                        m_GameCam.gameObject.SetActive(false);
                    }
                    SetButtonEnabled(m_pBtnRestartWithout, true, false);

                    // increase the loose count

                    if (TimeToHelp == -1f && ++m_iTimesLost >= 3)
                    {
                        SetButtonEnabled(m_pBtnHelp, true, true);
                        CAudioManager.Instance.Play("sfx_me_button_help_appear");
                    }
                    else
                    {
                        SetButtonEnabled(m_pBtnHelp, false, true);
                    }

                    // Scale button to zero; upate will steer SclaeTo 1
                    m_pBtnHelp.transform.localScale = Vector3.zero;

                    SetButtonEnabled(m_pBtnRestartWith, false, true);
                    // The back button's label is set from localization entry 1230 before the
                    // button is enabled.
                    CGuiLogicBase.ChangeText(m_pBtnBackToGame, CSingleton<CDralaviaLocaManager>.GetInstance().Get(1230), 10u);
                    SetButtonEnabled(m_pBtnBackToGame, true, false);

                    break;
            }

            InitMinigameState(state);

            m_eMinigameState = state;
        }

        /// <summary>
        /// Subclass hook, called for every stored state after the base entry work.
        /// </summary>
        protected virtual void InitMinigameState(eMINIGAME_STATE state)
        { }


        /// <summary>
        /// Subclass hook, called by Restart(true) between MG_INIT and MG_PLAY_TITLETAKE.
        /// </summary>
        protected virtual void InitUseCherryCheat()
        { }

        public virtual void Notify(string _EventIdentifier)
        {
        }

        /// <summary>
        /// Reports whether the pointer is over the help or pause button. A missing button counts as
        /// not hit.
        /// </summary>
        protected virtual bool IsBaseButtonHit()
        {
            if ((m_pBtnHelp != null) && (m_pBtnHelp.GetMouseOver()))
            {
                return true;
            }
            if ((m_pBtnPause != null) && (m_pBtnPause.GetMouseOver()))
            {
                return true;
            }
            else
                return false;
        }

        private void ShowCherryRequester()
        {
            CDralaviaDebug.Log("Init CherryRequest");
        }

        /// <summary>
        /// Resets the request mode and sets plain restart to the given flag. It always disables the
        /// RESTART_WITH button and hides the dialog; MG_INIT passes false and event 101 passes
        /// true.
        /// </summary>
        private void HideCherryRequester(bool bEnableRestartButtons)
        {
            m_eRequestMode = REQUEST_MODE.REQUEST_NONE;
            SetButtonEnabled(m_pBtnRestartWithout, bEnableRestartButtons, true);
            SetButtonEnabled(m_pBtnRestartWith, false, true);
            m_CherryRequest.Hide();
        }

        /// <summary>
        /// Only events whose source is the request dialog are handled. Both ids stop the take file;
        /// 100 clears the request mode and leaves the dialog as is, while 101 hides it and
        /// re-enables plain restart.
        /// </summary>
        public void OnDralaviaEvent(object aSource, int aEventId, object aEventData)
        {
            if (aSource == m_CherryRequest)
            {
                switch (aEventId)
                {
                    case 100:
                        CSoundManager.Instance.StopTakeFile();
                        switch (m_eRequestMode)
                        {
                            case REQUEST_MODE.REQUEST_CHERRY:
                                break;

                            case REQUEST_MODE.REQUEST_NOCHERRY:
                                break;
                        }
                        m_eRequestMode = REQUEST_MODE.REQUEST_NONE;
                        break;

                    case 101:
                        CSoundManager.Instance.StopTakeFile();
                        HideCherryRequester(true);
                        break;
                }
            }
        }

        /// <summary>
        /// Defaults to restarting the sound if it is already playing.
        /// </summary>
        public void PlayMGSfx(string sound)
        {
            PlayMGSfx(sound, true);
        }

        /// <summary>
        /// A null name is ignored, which makes the empty second slots of the win and lose arrays
        /// harmless. With restart, the sound is stopped and played again once; without it, a sound
        /// that is already playing is left alone.
        /// </summary>
        public void PlayMGSfx(string sound, bool restart)
        {
            if (sound == null)
            {
                return;
            }

            if (restart)
            {
                CAudioManager.Instance.Stop(sound);
            }
            else
            {
                if (CAudioManager.Instance.IsPlaying(sound))
                {
                    return;
                }
            }

            CAudioManager.Instance.Play(sound, PlayType.Once);
        }

        /// <summary>
        /// Sets both the Enabled flag and the visual state of help and pause, so the button's look
        /// matches whether it accepts input. Missing buttons are skipped.
        /// </summary>
        public void SetHelpPauseDisabled(bool bDisabled)
        {
            if (m_pBtnHelp != null)
            {
                m_pBtnHelp.Enabled = !bDisabled;
                m_pBtnHelp.m_eState = !bDisabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
            }

            if (m_pBtnPause != null)
            {
                m_pBtnPause.Enabled = !bDisabled;
                m_pBtnPause.m_eState = !bDisabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
            }
        }
    }
}
