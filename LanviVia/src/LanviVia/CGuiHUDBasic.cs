/*
 * Drives the basic in-game HUD: a counter-bar group with two counters and icons, the help,
 * collect-help, pause and back buttons, and two inventory-add image slots that animate when items
 * are collected. OnStart finds each element by name under the first GUI screen, hides most of them
 * and applies MODE_NONE. ChangeMode later sets the buttons for map, scene or dialog and decides
 * whether HUD buttons are allowed. Every OnUpdate enables the back button from the current
 * location and plays queued inventory-add animations. It also runs the collect-help logic, which
 * counts down a reload time and toggles the collect button, its disabled overlay and the back
 * hint. Button releases are dispatched on the identifier strings assigned in OnStart.
 */
using System;
using UnityEngine;

namespace LanviVia {
public class CGuiHUDBasic : CGuiLogicBase
{
    //----------------------------------------------------------------------
    public enum eMODE
    {
        /// <summary>
        /// MODE_NONE is -1, so the following values are MODE_MAP = 0, MODE_SCENE = 1 and
        /// MODE_DIALOG = 2.
        /// </summary>
        MODE_NONE = -1,
        MODE_MAP,
        MODE_SCENE,
        MODE_DIALOG,
    }
    /// <summary>
    /// Current mode, read by OnUpdate and the BACK handler; only MODE_SCENE lets the back button
    /// become active.
    /// </summary>
    private eMODE m_eMode = eMODE.MODE_NONE;

    //----------------------------------------------------------------------
    public const int MAX_COUNTER_BARS = 2;

    //----------------------------------------------------------------------
    private CGuiImage[] m_pCounterBars = new CGuiImage[MAX_COUNTER_BARS];
    /// <summary>
    /// Parallel to m_pCounterBars: index i holds the icon of counter group i, found in OnStart as
    /// CounterIcon_00 and CounterIcon_01.
    /// </summary>
    private MelveLio.CGuiImageSelector[] m_pCounterIcons = new MelveLio.CGuiImageSelector[MAX_COUNTER_BARS];

    //-------------------------------------------------------------------
    private float HELP_RELOAD_TIME = 2.0f;
    // -------------------------------------------------------------
    public void SetHelpReloadTime( float fVal )
    {
        // Values below two seconds are raised to 2.0 (for example 0.5 becomes 2.0, while 3.0 stays
        // 3.0). The running countdown is also reset, so the collect button stays off for the new
        // time while a help UID is set.
        if ( fVal < 2.0f )
        {
            HELP_RELOAD_TIME = 2.0f;
        }
        else
        {
            HELP_RELOAD_TIME = fVal;
        }
        m_fHelpReloadTime = HELP_RELOAD_TIME;
    }

    //-------------------------------------------------------------------
    private float radius;
    private CGuiElement m_pCounterBarGrp;
    private CGuiButton m_pBtnHelp;
    private CGuiButton m_pBtnHelpCollect;
    private CGuiImage m_HelpCollect_Disabled;
    private CGuiButton m_pBtnPause;
    private CGuiButton m_pBtnBack;
    private CGuiElement m_pCollectHelpBack;

    public CGuiHUDBasic()
    {
        GuiScene = "Scn_HudBase";
    }

    /// <summary>
    /// When false, the back button in child scenes that are not closeups stays disabled, and
    /// UpdateHelpCollect shows no back hint for them.
    /// </summary>
    private bool m_bBackButtonSubAllowed = true;
    public bool BackButtonSubAllowed
    {
        get { return m_bBackButtonSubAllowed; }
        set { m_bBackButtonSubAllowed = value; }
    }

    private MelveLio.CGuiImageSelector[] m_pInventoryAdd = new MelveLio.CGuiImageSelector[MAX_COUNTER_BARS];
    private Animator[] m_pInventoryAddAnim = new Animator[MAX_COUNTER_BARS];
    /// <summary>
    /// Queue of icon indexes waiting to be animated, one entry per slot; -1 marks a free entry. It
    /// is sized two by its initializer, matching MAX_COUNTER_BARS.
    /// </summary>
    private int[] m_uiInventoryAddImage = new int[] { -1, -1 };

    //-------------------------------------------------------------------
    private float m_fHelpReloadTime = 2.0f;
    /// <summary>
    /// UID of the scene trigger the collect help points at, or -1 when there is none.
    /// </summary>
    private int m_iHelpCollectUID = -1;
    /// <summary>
    /// Set by ChangeMode and true only in MODE_SCENE; the back-button logic in OnUpdate requires
    /// it.
    /// </summary>
    private bool m_bHudButtonsAllowed = false;

    public int HelpCollectUID
    {
        get
        {
            return m_iHelpCollectUID;
        }
        set
        {
            m_iHelpCollectUID = value;
            // Refreshes the collect-help state at once, so a new UID takes effect without waiting
            // for the next OnUpdate.
            UpdateHelpCollect( );
        }
    }

    //-------------------------------------------------------------------
    CRandomAudio m_HelpFeedbackAviable = null;
    CRandomAudio m_HelpFeedbackUsed = null;
    private string m_HelpFeedbackAviableLoaded = "";
    private string m_HelpFeedbackUsedLoaded = "";

    public void SetHelpFeedbackAviable( string file )
    {
        // A null or empty name falls back to the default container, and asking again for the name
        // already loaded skips a second Resources.Load.
        if ( string.IsNullOrEmpty( file ) == true )
        {
            file = "WimmelFeedbackAviable_JPB";
        }
        if ( m_HelpFeedbackAviableLoaded == file )
        {
            return;
        }

        m_HelpFeedbackAviableLoaded = file;
        // The as-cast yields null when the asset is missing or of another type; playback sites
        // check for null before use.
        m_HelpFeedbackAviable = Resources.Load( "Sounds/AudioRandomContainer/" + file, typeof( CRandomAudio ) ) as CRandomAudio;
    }

    // -------------------------------------------------------------
    public void SetHelpFeedbackUsed( string file )
    {
        // Same fallback and reload guard as SetHelpFeedbackAviable, for the sound played when the
        // help is used.
        if ( string.IsNullOrEmpty( file ) == true )
        {
            file = "WimmelFeedbackUse_JPB";
        }
        if ( m_HelpFeedbackUsedLoaded == file )
        {
            return;
        }

        m_HelpFeedbackUsedLoaded = file;
        m_HelpFeedbackUsed = Resources.Load( "Sounds/AudioRandomContainer/" + file, typeof( CRandomAudio ) ) as CRandomAudio;
    }

    // -------------------------------------------------------------
    public override void OnStart()
    {
        //--------------------------------------------------------------
        m_pCounterBarGrp = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "CounterBar_Grp").GetComponent<CGuiElement>();
        SetElementEnabled(m_pCounterBarGrp, false);

        // Passing false sets HelpCollectUID to -1, so the collect help starts out inactive.
        SetCounterBarBase(false);

        //--------------------------------------------------------------
        m_pCollectHelpBack = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "CollectBackHelp").GetComponent<CGuiElement>();
        SetElementEnabled(m_pCollectHelpBack, false);

        //--------------------------------------------------------------
        for (int i = 0; i < MAX_COUNTER_BARS; i++)
        {
            // The {0:00} format gives the names CounterBar_00 and CounterBar_01.
            String strName = String.Format("CounterBar_{0:00}", i);
            GameObject pObj = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, strName);
            // If an object is missing, its slot stays null and SetCounterBarValue returns early
            // for that group.
            if (pObj != null)
            {
                m_pCounterBars[i] = pObj.GetComponent<CGuiImage>();
            }
            SetElementEnabled(m_pCounterBars[i], false);

            strName = String.Format("CounterIcon_{0:00}", i);
            pObj = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, strName);
            if (pObj != null)
            {
                m_pCounterIcons[i] = pObj.GetComponent<MelveLio.CGuiImageSelector>();
            }
            // Index 0 enables the icon element and selects its first image.
            InitIcon(ref m_pCounterIcons[i], 0);
        }
        //--------------------------------------------------------------

        m_pBtnHelp = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Help").GetComponent<CGuiButton>();
        SetButtonEnabled(m_pBtnHelp, false);
        // These identifier strings are the ones OnGuiButtonReleased compares against.
        SetButtonIdentifier(m_pBtnHelp, "HELP");

        // set the state of the help button
        m_pBtnHelp.Selected = false;

        //--------------------------------------------------------------

        m_pBtnHelpCollect = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_HelpCollect").GetComponent<CGuiButton>();
        SetButtonEnabled(m_pBtnHelpCollect, false);
        SetButtonIdentifier(m_pBtnHelpCollect, "HELPCOLLECT");

        //--------------------------------------------------------------

        m_HelpCollect_Disabled = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "HelpCollect_Disabled").GetComponent<CGuiImage>();
        SetElementEnabled(m_HelpCollect_Disabled, false);

        //--------------------------------------------------------------
        m_pBtnPause = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Exit").GetComponent<CGuiButton>();
        SetButtonEnabled(m_pBtnPause, true);
        // Pause is enabled here, but the ChangeMode(MODE_NONE) call below disables it again until
        // a map or scene mode enables it.
        SetButtonIdentifier(m_pBtnPause, "PAUSE");
        //--------------------------------------------------------------
        m_pBtnBack = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_Back").GetComponent<CGuiButton>();
        SetButtonEnabled(m_pBtnBack, false );
        SetButtonIdentifier(m_pBtnBack, "BACK");
        //--------------------------------------------------------------
        m_pInventoryAdd[0] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Assets_00").GetComponent<MelveLio.CGuiImageSelector>();
        m_pInventoryAddAnim[0] = m_pInventoryAdd[0].GetComponent<Animator>();
        // -1 is passed for each slot, as InitIcon does for negative indexes, so no image is
        // selected until an item is queued.
        m_pInventoryAdd[0].SetImageVisible(-1);
        m_pInventoryAdd[1] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Assets_01").GetComponent<MelveLio.CGuiImageSelector>();
        m_pInventoryAddAnim[1] = m_pInventoryAdd[1].GetComponent<Animator>();
        m_pInventoryAdd[1].SetImageVisible(-1);
        //--------------------------------------------------------------

        ChangeMode( eMODE.MODE_NONE, false );
        //--------------------------------------------------------------

        base.OnStart();

        //--------------------------------------------------------------

        SetVisible(true);
    }

    //--------------------------------------------------------------
    public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
    {
        // HELP has no action here; every identifier, including unknown ones, is passed on to the
        // base class afterwards.
        if ( _EventIdentifier.Equals( "HELP" ) == true )
        {
            // do help
        }
        else if ( _EventIdentifier.Equals( "HELPCOLLECT" ) == true )
        {
            if(CQuestController.Instance != null)
            {
                // Acts only when a help is already set (UID above zero); otherwise the press
                // changes nothing.
                if (HelpCollectUID > 0)
                {
                    // read the next closest active item for this scene
                    // if there is none, we just disable the icon
                    int result = CQuestController.Instance.TryFetchRandomHelpFromCurrentLoctation();
                    // A negative result keeps the current UID, and the used-feedback sound is
                    // played only when a new help was fetched.
                    if (result >= 0)
                    {
                        HelpCollectUID = result;

                        if (m_HelpFeedbackUsed != null)
                        {
                            m_HelpFeedbackUsed.PlayRandom(PlayType.Once, 0.0f);
                        }
                    }
                    // The setter above already ran UpdateHelpCollect; this assignment then marks
                    // the help as active, which disables the collect button on the next update.
                    CQuestController.Instance.HudActiveCollectUID = HelpCollectUID;
                }
            }
            else
            {
                // Without a quest controller, the press clears the help, which disables the
                // collect button through the setter.
                HelpCollectUID = -1;
            }
        }
        else if( _EventIdentifier.Equals( "BACK") == true)
        {
            // Back only acts in scene mode while a trigger manager exists.
            if (CTriggerManager.Instance != null && m_eMode == eMODE.MODE_SCENE)
            {
                // da stehen wir gerade und wollen raus
                String CurLoc = CLocationManager.Instance.CurLocation;
                // Leaving a child scene switches to its parent location's name; if there is no
                // location data or the parent name is empty, nothing happens.
                if (CLocationManager.Instance.IsChildScene(CurLoc) == true)
                {
                    // wir sind auf einem Subansichtsitem und wollen raus
                    String ExitLoc = "";

                    CLocationBase pLocation = CLocationManager.Instance.GetCurLocationData();
                    if (pLocation != null)
                    {
                        ExitLoc = pLocation.GetParentLocationName();
                    }

                    if (string.IsNullOrEmpty(ExitLoc) == false)
                    {
                        CLocationManager.Instance.HandleLocationSwitch(ExitLoc);
                    }
                }
            }
        }
        else if( _EventIdentifier.Equals( "PAUSE") == true)
        {
            // do options
            CGuiPauseParam rParam = new CGuiPauseParam();
            // Opens the pause logic in its in-game mode.
            rParam.m_eMode = CGuiPauseParam.MODE.MODE_INGAME;

            CLogicManager.Instance.AddLogic<LanviVia.CGuiHUDPause>(rParam, true);
        }
        
        base.OnGuiButtonReleased(_Button, _EventIdentifier);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        //--------------------------------------------------------------
        // Hier prüfen wir den Zustand für den Back-Button in Abhängigkeit vom Location-Stand
        //--------------------------------------------------------------
        if (CTriggerManager.Instance != null)
        {
            // Back-button rules: in a closeup child scene it follows m_bHudButtonsAllowed; in
            // other child scenes it also needs m_bBackButtonSubAllowed; outside child scenes or
            // outside scene mode it is off. Without a trigger manager the button keeps its last
            // state.
            if (m_eMode == eMODE.MODE_SCENE)
            {
                String CurLoc = CLocationManager.Instance.CurLocation;
                if (CLocationManager.Instance.IsChildScene(CurLoc) == true)
                {
                    // wir sind auf einem Subansichtsitem
                    // --> zeige Exit !!!
                    if (CLocationManager.Instance.IsCloseupScene(CurLoc) == true)
                    {
                        SetButtonEnabled(m_pBtnBack, m_bHudButtonsAllowed);
                    }
                    else
                    {
                        SetButtonEnabled(m_pBtnBack, m_bHudButtonsAllowed && m_bBackButtonSubAllowed );
                    }
                }
                else
                {
                    // wir sind auf einem Wimmelsceneitem
                    // --> kein Exit !!!
                    SetButtonEnabled(m_pBtnBack, false);
                }
            }
            else
            {
                SetButtonEnabled(m_pBtnBack, false);
            }
        }
        //--------------------------------------------------------------

        UpdateInventoryAddAnims( );
        // Called every frame, so the reload countdown in UpdateHelpCollect advances by
        // Time.deltaTime.
        UpdateHelpCollect( );
    }

    /// <summary>
    /// Handles three things in order: the back hint, the disabled overlay of the collect button,
    /// and the button itself with its reload countdown.
    /// </summary>
    private void UpdateHelpCollect()
    {
        // handle enable of button
        SetElementEnabled(m_pCollectHelpBack, false);

        // The hint is turned off first and turned on only when a help is active, a location is
        // loaded, the trigger exists and the location has a parent.
        if (CQuestController.Instance != null && CQuestController.Instance.HudActiveCollectUID > 0)
        {
            CLocationBase loc = CLocationManager.Instance.GetCurLocationData();
            if(loc != null) // wir sind im Wimmelbild
            {
                CSceneTrigger t = CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneTrigger>(m_iHelpCollectUID);
                CItemDataHandler tredh = CBaseDataHandler.GetDataHandler<CItemDataHandler>();

                if ((t != null) && (loc.m_ParentLocationUid > 0)) // wir sind in einem Subbild und es gibt ein Item
                {
                    // und wir dürfen schon in back
                    if (m_bBackButtonSubAllowed || CLocationManager.Instance.IsCloseupScene(loc.m_LocationName) )
                    {
                        // The hint appears when the item is not in the current location and not in
                        // a sub-location whose trigger sits in the current location. For example,
                        // an item two levels below, or in a sibling location, shows the hint.
                        if (t.ParentLocationUID != loc.uid)
                        {
                            CSceneTrigger pParentTrigger = tredh.GetSubLocationTrigger(t.ParentLocationUID);
                            if (pParentTrigger != null)
                            {
                                if (pParentTrigger.ParentLocationUID != loc.uid)
                                {
                                    SetElementEnabled(m_pCollectHelpBack, true);
                                }

                            }
                            else
                            {
                                SetElementEnabled(m_pCollectHelpBack, true);
                            }
                        }
                    }
                }
            }
        }

        // Wenn wir in einem Collect-Task sind, dürfen wir den Help-Button haben
        if (CQuestController.Instance != null)
        {
            // In a collect task the overlay is hidden only when a UID is set, the countdown has
            // finished and no help is active; outside collect tasks it is always hidden.
            if (CQuestController.Instance.CurrentTask is CQuestTaskCollect)
            {
                // There are helps in the Location = aktiv
                if( CQuestController.Instance.HudActiveCollectUID != -1)
                {
                    SetElementEnabled(m_HelpCollect_Disabled, true);
                }
                else if( m_iHelpCollectUID == -1 || m_fHelpReloadTime > 0.0f)
                {
                    SetElementEnabled(m_HelpCollect_Disabled, true);
                }
                else
                {
                    SetElementEnabled(m_HelpCollect_Disabled, false);
                }
            }
            else
            {
                SetElementEnabled(m_HelpCollect_Disabled, false);
            }
        }

        // With no help, the button is disabled and the countdown is refilled, so a newly set UID
        // waits the full HELP_RELOAD_TIME.
        if (m_iHelpCollectUID < 0)
        {
            // hide
            if (CQuestController.Instance != null)
            {
                CQuestController.Instance.HudActiveCollectUID = -1;
            }
            SetButtonEnabled(m_pBtnHelpCollect, false);
            m_fHelpReloadTime = HELP_RELOAD_TIME;
        }
        else
        {
            // show
            if (m_fHelpReloadTime > 0.0f)
            {
                // noch warten, also disabled lassen
                if (CQuestController.Instance != null)
                {
                    CQuestController.Instance.HudActiveCollectUID = -1;
                }
                m_fHelpReloadTime -= Time.deltaTime;

                if (m_fHelpReloadTime < 0.0f)
                {
                    m_fHelpReloadTime = 0.0f;
                }
            }
            else
            {
                // set enabled depends to the active state
                bool bButtonEnabled = true;
                if (CQuestController.Instance != null &&
                    CQuestController.Instance.HudActiveCollectUID >= 0)
                {
                    bButtonEnabled = false;
                } 
                SetSpecialHelpButtonEnabled(m_pBtnHelpCollect, bButtonEnabled, true);
            }
        }
    }

    /// <summary>
    /// Acts only when the button's Enabled or RenderActive state differs from the requested one.
    /// The availability sound therefore plays only when the button changes to enabled. The Update,
    /// ScreenUpdate and ScreenPostUpdate calls make the change visible in the same frame.
    /// </summary>
    public void SetSpecialHelpButtonEnabled(CGuiButton button, bool bEnabled, bool bImmediately)
    {
        if (button == null)
        {
            return;
        }
        // only act when the enable state or the render state differs from the requested one
        if ( button.Enabled != bEnabled || button.RenderActive != bEnabled)
        {
            if (bEnabled == true && m_HelpFeedbackAviable != null)
            {
                m_HelpFeedbackAviable.PlayRandom(PlayType.Once, 0.0f);
            }

            // set the new enable state of the CGuiElement
            SetElementEnabled(button, bEnabled);
            // set the new State to on or off
            button.m_eState = (bEnabled) ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;

            // Update the CGuiElement immediately
            button.Update();
            button.ScreenUpdate();
            button.ScreenPostUpdate(button.Parent);
        }
    }

    /// <summary>
    /// Returns true while the slot's animator is still in its state; returns false for indexes of
    /// two or more, for a missing animator, or once layer 0 has passed normalizedTime 1 and is not
    /// in a transition. For example, 1.2 with no transition counts as finished, while 0.4 counts as
    /// playing.
    /// </summary>
    private bool CheckAssetAnimPlaying(int idx)
    {
        if (idx >= 2)
        {
            return false;
        }
        if (m_pInventoryAddAnim[idx] == null)
        {
            return false;
        }
        // if we are done ... call next ...
        // the isintransition check is important to catch when we change to a transitiony state the next frame...
        if (m_pInventoryAddAnim[idx].GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f &&
            m_pInventoryAddAnim[idx].IsInTransition(0) == false
            )
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Matches each queued icon (pic) against each slot (snd). A pair is skipped if that slot is
    /// busy or the queue entry is empty. Otherwise the icon starts when the other slot is idle or
    /// at least halfway through, so two pickups in a row overlap by half an animation.
    /// </summary>
    public void UpdateInventoryAddAnims()
    {
        for (int pic = 0; pic < MAX_COUNTER_BARS; ++pic)
        {
            for (int snd = 0; snd < MAX_COUNTER_BARS; ++snd)
            {
                //--- Call for Update ---------------------------------------------------------
                bool bAnimInGroupSndActive = (snd == 0 ? CheckAssetAnimPlaying(0) : CheckAssetAnimPlaying(1));
                bool bAnimInGroupOppActive = (snd == 0 ? CheckAssetAnimPlaying(1) : CheckAssetAnimPlaying(0));
                if (bAnimInGroupSndActive ||
                    m_uiInventoryAddImage[pic] < 0)
                {
                    // nothing to do
                }
                else
                {
                    // check if we should start over
                    // --> the other one is not playing
                    // or
                    // the other one is playing but want to crossfade

                    bool bDoCrossFade = !bAnimInGroupOppActive;
                    if (bAnimInGroupOppActive)
                    {
                        // snd == 0 ? 1 : 0 picks the other of the two slots.
                        if (m_pInventoryAddAnim[snd == 0 ? 1 : 0] != null)
                        {
                            if (m_pInventoryAddAnim[snd == 0 ? 1 : 0].GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.5f)
                            {
                                bDoCrossFade = true;
                            }
                        }
                    }

                    if (bDoCrossFade == true)
                    {
                        if (m_pInventoryAdd[snd] != null)
                        {
                            m_pInventoryAdd[snd].SetImageVisible(m_uiInventoryAddImage[pic]);
                        }
                        if (m_pInventoryAddAnim[snd] != null)
                        {
                            // The first call rewinds the current state of layer 0 to its start, also
                            // when it has run to its end; the second passes 1 as the state name hash.
                            m_pInventoryAddAnim[snd].Play(0, 0, 0.0f);
                            m_pInventoryAddAnim[snd].Play(1);
                        }
                        // Clearing the entry means each queued icon is played once, and frees the
                        // entry for NotifyCollectItem.
                        m_uiInventoryAddImage[pic] = -1;
                    }
                }
            }
        }
    }

    /// <summary>
    /// MODE_NONE and MODE_DIALOG behave the same and turn everything off. MODE_SCENE and MODE_MAP
    /// differ only in trigger sound and m_bHudButtonsAllowed, and pause follows bEnableButtons.
    /// Help, collect and back are always switched off here; back is re-enabled by OnUpdate in scene
    /// mode and collect by UpdateHelpCollect.
    /// </summary>
    public void ChangeMode(eMODE mode, bool bEnableButtons)
    {
        CDralaviaDebug.Log("HudBasic Change Mode to: " + mode + " buttons " + bEnableButtons);
        switch (mode)
        {
            case eMODE.MODE_NONE:
            case eMODE.MODE_DIALOG:
                CGameManager.Instance.GetHudCursor().EnableTriggerSound = false;
                m_bHudButtonsAllowed = false;
                SetElementEnabled(m_pCounterBarGrp, false);
                SetButtonEnabled(m_pBtnHelp, false, true);
                SetButtonEnabled(m_pBtnHelpCollect, false, true);
                SetElementEnabled(m_HelpCollect_Disabled, false);
                SetButtonEnabled(m_pBtnPause, false, true);
                SetButtonEnabled(m_pBtnBack, false, true);
                break;
            case eMODE.MODE_SCENE:
                CGameManager.Instance.GetHudCursor().EnableTriggerSound = true;
                m_bHudButtonsAllowed = true;
                SetElementEnabled(m_pCounterBarGrp, false);
                SetButtonEnabled(m_pBtnHelp, false, true);
                SetButtonEnabled(m_pBtnHelpCollect, false, true);
                SetElementEnabled(m_HelpCollect_Disabled, false);
                SetButtonEnabled(m_pBtnPause, bEnableButtons, true);
                SetButtonEnabled(m_pBtnBack, false, true);
                break;
            case eMODE.MODE_MAP:
                CGameManager.Instance.GetHudCursor().EnableTriggerSound = false;
                m_bHudButtonsAllowed = false;
                SetElementEnabled(m_pCounterBarGrp, false);
                SetButtonEnabled(m_pBtnHelp, false, true);
                SetButtonEnabled(m_pBtnHelpCollect, false, true);
                SetElementEnabled(m_HelpCollect_Disabled, false);
                SetButtonEnabled(m_pBtnPause, bEnableButtons, true);
                SetButtonEnabled(m_pBtnBack, false, true);
                break;
        }
        // The mode is stored last; the next OnUpdate and BACK press read it.
        m_eMode = mode;
    }

    //----------------------------------------------------------------------
    public void SetCounterBarBase(bool bVis)
    {
        // The group is hidden first. With false, the help UID is also cleared. With true, each bar
        // is hidden and the group is shown, so bars appear one by one through SetCounterBarValue.
        SetElementEnabled(m_pCounterBarGrp, false);
        
        if (bVis == false)
        {
            HelpCollectUID = -1;

            SetElementEnabled(m_pCounterBarGrp, false);
            return;
        }

        for (int i = 0; i < MAX_COUNTER_BARS; i++)
        {
            SetElementEnabled(m_pCounterBars[i], false);
        }
        SetElementEnabled(m_pCounterBarGrp, true);
    }

    //----------------------------------------------------------------------
    public void SetCounterBarValue(bool bVis, int uiGrpIdx, int uiIconIdx, int uiCur, int uiMax)
    {
        // Group indexes of two or more, and groups whose bar was not found, are ignored.
        if (uiGrpIdx >= MAX_COUNTER_BARS)
        {
            return;
        }

        if (m_pCounterBars[uiGrpIdx] == null)
        {
            return;
        }

        // The maximum is kept to two digits to match the {0:00} format, and the current value is
        // kept within it. For example, 12 of 150 shows "12/99", and 120 of 40 shows "40/40".
        uiMax = CUtils.Clamp(uiMax, 0, 99);
        uiCur = CUtils.Clamp(uiCur, 0, uiMax);

        String strText = String.Format("{0:00}/{1:00}", uiCur, uiMax);
        ChangeText(m_pCounterBars[uiGrpIdx], strText, 1u);

        SetElementEnabled(m_pCounterBars[uiGrpIdx], bVis);

        //---> initiale Iconbuchung
        InitIcon(ref m_pCounterIcons[uiGrpIdx], uiIconIdx);
    }

    //------------------------------------------------------------------------------
    public void InitIcon(ref MelveLio.CGuiImageSelector pElem, int iIconIdx)
    {
        if (pElem == null)
        {
            return;
        }
        // A negative icon index disables the element.
        SetElementEnabled(pElem, (iIconIdx < 0 ? false : true));
        pElem.SetImageVisible(iIconIdx);
    }

    /// <summary>
    /// Puts the icon into the first free queue entry; negative indexes are ignored, and when both
    /// entries are full the icon is dropped. For example, [-1,-1] becomes [4,-1] after 4, then
    /// [4,7] after 7, and a third icon is lost.
    /// </summary>
    public void NotifyCollectItem( int iIconIdx )
    {
        if ( iIconIdx < 0 )
        {
            return;
        }
        for ( int i = 0; i < MAX_COUNTER_BARS; ++i )
        {
            if ( m_uiInventoryAddImage[ i ] < 0 )
            {
                m_uiInventoryAddImage[ i ] = iIconIdx;
                return;
            }
        }
    }

    //#############################################################
}
} //namespace end
