/*
 * Hosts the menu screens. On load it adds a background logic and opens the starting menu from its
 * params, which is the title by default. SwitchMenu resets the HUD cursor, removes the current
 * menu logic and its listener, adds the logic for the requested menu, and registers itself as that
 * menu's listener and back-reference. OnUpdate clears the loading states once the current menu has
 * started.
 */
using System;
using UnityEngine;
using LanviVia;
using MelveLio;


namespace LanviVia {
	
	
	
	/// <summary>
	/// Menu screen.
	/// </summary>
	public class CMenuLogic : CLogic,IDralaviaEventListener
	{
		public static int siMissionIdxToLoad = -1;
		
		private CMenuBaseLogic m_curMenuLogic;
		
		private EMenu m_curMenu;
		
		private CGuiBackground m_guiBackground;
		
		private CMenuLogicParams m_params = new CMenuLogicParams();
		
		public CMenuLogic()
		{
		}
		
		public override void OnParams( CLogicParams _Params ) 
		{
			base.OnParams( _Params );
			
			if ( _Params != null ) {
				// Null params keep the default, which starts at the title menu.
				m_params = _Params as CMenuLogicParams;
			}
		}
		
		/// <summary>
		/// Executed right after adding CLogic to the LogicManager
		/// </summary>
		public override void OnLoad ()
		{
			base.OnLoad ();
			// The background must exist before the first SwitchMenu, since the title case calls
			// m_guiBackground.
			m_guiBackground = CLogicManager.Instance.AddLogic<CGuiBackground>();
			
			SwitchMenu ( m_params.startingMenu );
		}
		
		/// <summary>
		/// Executed when CLogic got his end signal.
		/// And before beginn his removal.
		/// </summary>
		public override void OnEnd ()
		{
			base.OnEnd ();
		}
		
		/// <summary>
		/// Executed once. Before he get removed by LogicManager 
		/// Or just don't let him remove,he will be removed after this function.
		/// </summary>
		/// <returns></returns>
		public override CLogicResult OnRemove ()
		{
			return base.OnRemove ();
		}
		
		public void SwitchMenu ( EMenu aMenu )
		{
			if ( CGameManager.Instance != null ) {
				// Before every switch the cursor image is reset and the loading and autosave
				// indicators are hidden.
				CGameManager.Instance.GetHudCursor().SetCursorImage(-1);
				CGameManager.Instance.GetHudCursor().SetCursorImage(0);
				CGameManager.Instance.GetHudCursor().SetLoadingVisible(false);
				CGameManager.Instance.GetHudCursor().SetAutosaveVis(false);
			}
			
			CDralaviaDebug.Log ( "SwitchMenu " + aMenu );
			// The old menu is unsubscribed and removed before its replacement is added.
			if ( m_curMenuLogic != null ) 
			{
				m_curMenuLogic.RemoveDralaviaEventListener(this);
				CLogicManager.Instance.RemoveLogic(m_curMenuLogic);
			}
			
			switch ( aMenu ) 
			{
				case EMenu.TITLE :
					          
					CGuiHUDAppirator.AppiratorEnabled = false;
					if ( CGameManager.Instance != null ) {
						CGameManager.Instance.GetHudCursor().EnableCursor(true, true);
					}
					m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuTitle>();

					m_guiBackground.HideLoadingImages(false);
					
					break;
					
				case EMenu.MAIN:
					          
					CGuiHUDAppirator.AppiratorEnabled = false;
					if ( CGameManager.Instance != null ) {
						CGameManager.Instance.GetHudCursor().EnableCursor(true, true);
					}
					m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuMain>();
					
					break;
					
				case EMenu.SETTINGS :

					CGuiHUDAppirator.AppiratorEnabled = false;
					m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuSettings>();
					
					break;
					
				case EMenu.CREDITS :

					CGuiHUDAppirator.AppiratorEnabled = false;
					if ( CGameManager.Instance != null ) {
						CGameManager.Instance.GetHudCursor().EnableCursor(true, true);
					}
					m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuCredits>();
					
					break;
					
					
				case EMenu.NEWGAME:
					
					CGuiHUDAppirator.AppiratorEnabled = false;
					
					
					
					// A new game clears the current and next location before the save-game menu
					// opens in new-game mode.
					CLocationManager.Instance.ClearCurNextLocation();
					
					m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuSaveGame>();
					
					((CMenuSaveGame)m_curMenuLogic).ModeNewGame = true;
					break;
					  			
				case EMenu.CONTINUEGAME:
					
					CGuiHUDAppirator.AppiratorEnabled = false;
					
					// The same save-game logic serves new and continued games; only ModeNewGame
					// differs.
					m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuSaveGame>();
					
					((CMenuSaveGame)m_curMenuLogic).ModeNewGame = false;
                    break;
					
				case EMenu.ICONSELECT:
				{
						// This case leaves the appirator flag and the cursor as they were.
						m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuIcon>();
					
                    break;
				}
					
				case EMenu.ADVERTISEMENT:
				{
					CGuiHUDAppirator.AppiratorEnabled = false;
					
					m_curMenuLogic = CLogicManager.Instance.AddLogic<CMenuAdvertisement>();

					break;
				}
				
				default :
					// An unhandled value throws after the previous menu has already been removed.
					throw new Exception("Menu " + aMenu + " is not implemented.");
			}
			
			m_curMenu = aMenu;
			
			// The back-reference lets the menu logic call SwitchMenu on this object.
			m_curMenuLogic.menuLogic = this;
			
			m_curMenuLogic.AddDralaviaEventListener(this);
		}
		
		public override void OnUpdate ()
		{
			base.OnUpdate ();
			
			// Remove LogicLoadmask Logics, if all loading has been done
			if ( m_curMenuLogic != null && m_curMenuLogic.m_bStarted == true ) {
				// Runs on every frame in which the current menu reports it has started.
				CLogicLoading.DestroyAllLoadingStates();
			}
		}
		
		public void OnDralaviaEvent(object aSource, int aEventId, object aEventData)
		{

		}
	}
	
	//
	//										Menu reference handling
	//
	
	public class CMenuLogicParams : CLogicParams {
		
		public EMenu startingMenu = EMenu.TITLE;
		
		public CMenuLogicParams() {
		}
		
		public CMenuLogicParams(EMenu menu) {
			startingMenu = menu;
		}
	}
}
