/*
 * A pause screen logic. Its params pick which button group is shown and can name a minigame to
 * notify. Continue buttons set an action at once. Exit and restart buttons hide the groups and
 * open a yes/no requester, whose answer arrives through OnDralaviaEvent. OnUpdate carries out the
 * pending action on the next frame, either by removing this logic or by returning to the menu
 * first. The static pause flag is true from OnLoad until OnRemove.
 */
using System;
using UnityEngine;

namespace LanviVia {

/// <summary>
/// The mode selects the visible button group. m_eCallback, when set, receives EndPause on continue
/// and receives EndPause and then Restart on a confirmed restart.
/// </summary>
public class CGuiPauseParam : CLogicParams
{
	public enum MODE
	{
		MODE_INGAME,
		MODE_MINIGAME,
		MODE_MINIGAME_CHERRY,
		MAX_MODES
	};
	public	MODE					m_eMode = MODE.MODE_MINIGAME;
	public	CGuiHudMinigameBase		m_eCallback;
}

public class CGuiHUDPause : CGuiLogicBase, IDralaviaEventListener
{
	enum REQUEST_MODE
	{
		REQUEST_EXIT,
		REQUEST_RESTART,
		REQUEST_CHERRY,
		REQUEST_NOCHERRY
	};
	
	private CGuiPauseParam	m_Params;

	/// <summary>
	/// Static, so IsPaused can be read without an instance. It is set in OnLoad and cleared in
	/// OnRemove.
	/// </summary>
	private static bool		m_bPaused;
	
	private REQUEST_MODE	m_eRequestMode = REQUEST_MODE.REQUEST_EXIT;

	/// <summary>
	/// Set by button and dialog handlers and acted on in the next OnUpdate, so the removal happens
	/// outside the event callbacks.
	/// </summary>
	private eACTION			m_eAction = eACTION.eACTION_NONE;
	enum eACTION
	{
		eACTION_NONE,
		eACTION_CONTINUE,
		eACTION_QUIT
	}
	
	private CGuiElement		m_IngameGrp;
	private CGuiElement		m_MinigameGrp;
	private CGuiElement		m_CherryGrp;
	
	private CGuiButton		m_BtnContinue;
	
	private	MelveLio.CSuMYesNoDialog m_Requester;
	private bool			m_bIsRequestOpen = false;
	
	public static bool		IsPaused { get { return m_bPaused; } }
	public bool			IsReady()
	{
		return m_bStarted;
	}
	public CGuiHUDPause()
		: base()
	{
		GuiScene = "Scn_HudPause";
	}

	public override void OnParams(CLogicParams _Params)
	{
		base.OnParams(_Params);		
		
		// A null argument throws. Because of the `as` cast, a params object of any other type
		// leaves m_Params null.
		if(_Params == null)
			throw new Exception("CGuiHUDPause needs params!");
		m_Params = _Params as CGuiPauseParam;
	}
	
	public override void OnLoad()
	{
		m_bPaused = true;

		base.OnLoad();
	}
	
	public override CLogicResult OnRemove()
	{
		m_bPaused = false;

		return base.OnRemove();
	}

	public override void OnStart()
	{
		// Each group is found by name under the first GUI screen.
		m_IngameGrp = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "InGame" ).GetComponent< CGuiElement>();
		m_MinigameGrp = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Minigame" ).GetComponent< CGuiElement>();
		m_CherryGrp = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Cherry" ).GetComponent< CGuiElement>();
		
		m_Requester = FindElement("Request") as MelveLio.CSuMYesNoDialog;
		m_Requester.AddDralaviaEventListener( this );
		// The request object is activated recursively and then hidden through the dialog, so it
		// starts closed but is ready to Show.
		CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Request" ).SetActiveRecursively(true);
		m_Requester.Hide();
		
		// All three continue buttons share the CONTINUE identifier, so one branch handles them.
		// Only the cherry one is kept, for its press sound on the back key.
		CGuiButton ch_ContinueBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_ch_continue" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( ch_ContinueBtn, "CONTINUE" );
		m_BtnContinue = ch_ContinueBtn;
		CGuiButton mg_ContinueBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_mg_continue" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( mg_ContinueBtn, "CONTINUE" );
		CGuiButton ig_ContinueBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_ig_continue" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( ig_ContinueBtn, "CONTINUE" );

		CGuiButton ch_exitBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_ch_exit" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( ch_exitBtn, "EXIT" );
		CGuiButton mg_exitBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_mg_exit" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( mg_exitBtn, "EXIT" );
		CGuiButton ig_exitBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_ig_exit" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( ig_exitBtn, "EXIT" );

		CGuiButton ch_restartBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_ch_restart" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( ch_restartBtn, "RESTART" );
		CGuiButton mg_restartBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_mg_restart" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( mg_restartBtn, "RESTART" );
		
		// RESTART_WITH opens a REQUEST_CHERRY request, which sets no text and does nothing on yes.
		CGuiButton mg_restart_wBtn = CUnityUtils.FindGameObject( GuiScreens[ 0 ].gameObject, "Btn_mg_restart_w" ).GetComponent< CGuiButton>();
		SetButtonIdentifier( mg_restart_wBtn, "RESTART_WITH" );
		
		InitMode();
		
		base.OnStart();
		SetVisible(true);
	}

	public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
	{
		base.OnGuiButtonReleased(_Button, _EventIdentifier);		
		
		if( _EventIdentifier.Equals( "CONTINUE" ))
		{
			m_eAction = eACTION.eACTION_CONTINUE;

			if(m_Params.m_eCallback != null)
				m_Params.m_eCallback.EndPause();

		}else if( _EventIdentifier.Equals( "EXIT" ))
		{
			SetupRequest( REQUEST_MODE.REQUEST_EXIT );
		}else if( _EventIdentifier.Equals( "RESTART" ))
		{
			SetupRequest( REQUEST_MODE.REQUEST_RESTART );
		}
		else if( _EventIdentifier.Equals( "RESTART_WITH" ))
		{
			SetupRequest( REQUEST_MODE.REQUEST_CHERRY );
		}else if( _EventIdentifier.Equals( "PAUSE" ))
		{
			m_eAction = eACTION.eACTION_CONTINUE;
		}
		
		
	}

	public override void OnUpdate()
	{
		base.OnUpdate();				
		
		// The back key only plays the continue button's press sound here. The sound is skipped
		// when its name is null, empty or "#NONE#".
		if(CInputManager.IsBackKeyReleased() && m_BtnContinue != null)
		{
			if(m_BtnContinue.SfxPress != null && m_BtnContinue.SfxPress.Length > 0 && m_BtnContinue.SfxPress != "#NONE#")
				CAudioManager.Instance.Play(m_BtnContinue.SfxPress, PlayType.Once);
		}
		
		// With eACTION_NONE nothing happens. Quit returns to the menu before removing this logic.
		switch( m_eAction )
		{
		case eACTION.eACTION_CONTINUE:
			CLogicManager.Instance.RemoveLogic(this);
			break;
		case eACTION.eACTION_QUIT:
			CGameManager.Instance.BackToMenu(false);
			CLogicManager.Instance.RemoveLogic(this);
			break;
		}
	}
	

	/// <summary>
	/// Disables all three groups and then enables the one for the mode. MODE_MINIGAME_CHERRY shows
	/// the minigame group, and this method never enables the cherry group.
	/// </summary>
	void InitMode()
	{		
		CGuiLogicBase.SetElementEnabled( m_IngameGrp, false );
		CGuiLogicBase.SetElementEnabled( m_MinigameGrp, false );
		CGuiLogicBase.SetElementEnabled( m_CherryGrp, false );
		
		switch( m_Params.m_eMode )
		{
		case CGuiPauseParam.MODE.MODE_INGAME:
			CGuiLogicBase.SetElementEnabled( m_IngameGrp, true );			
			break;
		case CGuiPauseParam.MODE.MODE_MINIGAME:
			CGuiLogicBase.SetElementEnabled( m_MinigameGrp, true );
			break;
		case CGuiPauseParam.MODE.MODE_MINIGAME_CHERRY:
			CGuiLogicBase.SetElementEnabled( m_MinigameGrp, true );
			break;
		}	
	}
	
	/// <summary>
	/// Hides every button group so that only the requester shows. Exit and restart set the dialog
	/// text from a numeric id and start a voice take.
	/// </summary>
	void SetupRequest( REQUEST_MODE mode )
	{	
		CGuiLogicBase.SetElementEnabled( m_IngameGrp, false );
		CGuiLogicBase.SetElementEnabled( m_MinigameGrp, false );
		CGuiLogicBase.SetElementEnabled( m_CherryGrp, false );
		
		CAudioManager.Instance.Play("sfx_me_popup_info");
		
		m_eRequestMode = mode;
		switch( m_eRequestMode )
		{
		case REQUEST_MODE.REQUEST_EXIT:
			m_Requester.SetText(1234);
			CSoundManager.Instance.PlayTakeFile((int)ICsvGameData.SOUNDTAKE.GAME_EXIT, false);

			break;
		case REQUEST_MODE.REQUEST_RESTART:
			m_Requester.SetText(1235);
			CSoundManager.Instance.PlayTakeFile((int)ICsvGameData.SOUNDTAKE.GAME_RESTART, false);
			break;
		case REQUEST_MODE.REQUEST_CHERRY:
			break;
			
		}
		m_Requester.Show();
	}
	
	
	public void OnDralaviaEvent(System.Object aSource, int aEventId, System.Object aEventData)
   {
		if( (MelveLio.CSuMYesNoDialog)aSource == m_Requester)
		{			
			switch( aEventId )
			{
			case MelveLio.CSuMYesNoDialog.EVENT_ANSWER_YES:
			{
				CSoundManager.Instance.StopTakeFile();
				
				// Exit only sets the quit action, which OnUpdate carries out. NOCHERRY removes
				// this logic at once. Cherry does nothing.
				switch( m_eRequestMode )
				{
					case (REQUEST_MODE.REQUEST_CHERRY):
					break;
				case REQUEST_MODE.REQUEST_EXIT:
					m_eAction = eACTION.eACTION_QUIT;
					m_Requester.Hide();
					break;
				case REQUEST_MODE.REQUEST_RESTART:
					// Restart is delegated to the minigame set in the params, whose pause ends here;
					// without one only a log is written, but the pause still closes.
					if( m_Params.m_eCallback != null )
					{
						m_Params.m_eCallback.EndPause();
						m_Params.m_eCallback.Restart( false );
					}
					else
						CDralaviaDebug.Log("Cant Restart, while Callback Logic not set");
					m_eAction = eACTION.eACTION_CONTINUE;
					break;
				case REQUEST_MODE.REQUEST_NOCHERRY:
					CLogicManager.Instance.RemoveLogic(this);
					break;
				}
				break;
			}
			// On "no", the voice take stops, the dialog closes and InitMode shows the mode's
			// button group again.
			case MelveLio.CSuMYesNoDialog.EVENT_ANSWER_NO:
			{
				CSoundManager.Instance.StopTakeFile();
				
				m_Requester.Hide();
				InitMode();
				break;
			}
			}
		}
	}
}
}
