/*
 * Drives the main menu screen by mapping button event identifiers to menu switches, quitting, or
 * swapping between the main menu and a minigame selection group. OnStart looks up named elements
 * and collects up to 20 buttons named "Btn_MG01" to "Btn_MG20". When the group opens,
 * PreparePageId numbers those buttons. A numeric event then starts the minigame game state with
 * the matching identifier.
 */
using UnityEngine;
using System;

namespace LanviVia {
class CMenuMain : CMenuBaseLogic
{
	
	/* member vars */
	protected CGuiButton m_BtnMG;
	protected CGuiButton m_BtnAdvertisement;
	
	public CMenuMain()
	{
		GuiScene = "Scn_GuiMain";
	}
	
	public override void OnLoad()
	{
		base.OnLoad();
	}
	
	private CGuiElement m_MainMenu;
	private CGuiElement m_GrpMinigame;
	private CGuiButton[] m_MGButtons = new CGuiButton[20];
	
	public override void OnStart()
	{
		base.OnStart();

		m_MainMenu = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Menu").GetComponent<CGuiElement>();
		GameObject obj = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Btn_MG");
		if(obj != null)
		{
			m_BtnMG = obj.GetComponent<CGuiButton>();
			if(m_BtnMG == null)
			{
				// A "Btn_MG" object without a CGuiButton is deactivated entirely.
				obj.active = false;
			}
			else
			{
				SetButtonEnabled(m_BtnMG, false, true);
			}
		}
		
		obj = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "Grp_MG");
		if(obj != null)
		{
			m_GrpMinigame = obj.GetComponent<CGuiElement>();
			// The group is only kept and hidden when both it and Btn_MG exist; otherwise its
			// object is deactivated.
			if(m_GrpMinigame != null && m_BtnMG != null)
			{
				m_GrpMinigame.Enabled = m_GrpMinigame.RenderActive = false;
			}
			else
			{
				obj.active = false;
			}
		}
		
		for(int i = 0; i < m_MGButtons.Length; ++i)
		{
			// The format pads to two digits: i = 0 gives "Btn_MG01" and i = 19 gives "Btn_MG20".
			string btnName = String.Format("Btn_MG{0:00}", (i+1));
			obj = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, btnName);
			
			if(obj != null)
				m_MGButtons[i] = obj.GetComponent<CGuiButton>();
			else 
				CDralaviaDebug.Log("Not found: " + btnName);
		}
		
		// Music
		CSoundManager.Instance.ChangeMusicTo("msc_ddfk_menu");
		
		// Load button sprites
		CSoundManager.Instance.LoadHelpButtonFile(11);
	}
	
	public override void OnEnd()
	{
		base.OnEnd();
	}
	
	public override void OnUpdate()
	{
		base.OnUpdate();
		if (CInputManager.IsBackKeyReleased())
			Application.Quit();
	}

	public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
	{
		base.OnGuiButtonReleased(_Button, _EventIdentifier);

		if(_EventIdentifier.Equals("NewGame"))
		{
			menuLogic.SwitchMenu(EMenu.NEWGAME);
			return;
		}

		if(_EventIdentifier.Equals("Continue"))
		{
			menuLogic.SwitchMenu(EMenu.CONTINUEGAME);
			return;
		}

		if(_EventIdentifier.Equals("Settings"))
		{
			menuLogic.SwitchMenu(EMenu.SETTINGS);
			return;
		}
		
		if(_EventIdentifier.Equals("Credits"))
		{
			// The static flag on CMenuCredits is set before the switch so the credits screen reads
			// it when it opens.
			CMenuCredits.sbOpenWithAdvertisement = false;
			menuLogic.SwitchMenu(EMenu.CREDITS);
			return;
		}

		if(_EventIdentifier.Equals("Advertisement"))
		{
			menuLogic.SwitchMenu(EMenu.ADVERTISEMENT);
			return;
		}
		
		if(_EventIdentifier.Equals("Quit"))
		{
			Application.Quit();
			return;
		}

		if(_EventIdentifier.Equals("MG_BACK"))
		{
			if(m_BtnMG != null)
			{
				m_BtnMG.Enabled = m_BtnMG.RenderActive = true;
			}
			// MG_BACK mirrors the "Minigames" branch below: it shows the main menu and hides the
			// minigame group.
			m_MainMenu.Enabled = m_MainMenu.RenderActive = true;
			m_GrpMinigame.Enabled = m_GrpMinigame.RenderActive = false;

			return;
		}
		
		if(_EventIdentifier.Equals("Minigames"))
		{
			PreparePageId();
			if(m_BtnMG != null)
			{
				m_BtnMG.Enabled = m_BtnMG.RenderActive = false;
			}
			m_MainMenu.Enabled = m_MainMenu.RenderActive = false;
			m_GrpMinigame.Enabled = m_GrpMinigame.RenderActive = true;

			return;
		}
		
		// check for Minigame:	<GameStateMenu>_<id>
		uint mgID = 0;
		// For example, "7" gives mgID 7 and the identifier "GameStateMG_07". "0", "21" and
		// non-numeric events fall through and do nothing.
		if(UInt32.TryParse(_EventIdentifier, out mgID) &&
			1 <= mgID && mgID <= m_MGButtons.Length)
		{
			CLogicMinigameBaseParams param = new CLogicMinigameBaseParams();
			param.m_Identifier = String.Format("GameStateMG_{0:00}", mgID);
			if (CGameManager.Instance != null) {
				CGameManager.Instance.SwitchGameState(EGameState.MINIGAME, param);
			}
		}
	}
	
	private void PreparePageId()
	{
		int pageOffset = 1;
		
		for(int i = 0; i < m_MGButtons.Length; ++i)
		{
			if(m_MGButtons[i] != null)
			{
				// pageOffset 1 gives slot i the event id i + 1, matching the 1-based range check
				// in OnGuiButtonReleased. For example, slot 0 becomes "1" with the label "01".
				int mgIndex = (pageOffset+i);
				m_MGButtons[i].EventIdentifier = mgIndex.ToString(); 
				ChangeText(m_MGButtons[i], String.Format("{0:00}", mgIndex), 10u);
			}
			
			SetButtonEnabled(m_MGButtons[i], true, true);
		}
	}
}
}
