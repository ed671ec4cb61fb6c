/*
 * Runs the top-level game flow: switching between menu, scene and minigame states, moving from one
 * quest to the next, and an autosave sequence played between quests. SwitchGameState either builds
 * a state's logic directly (the CREATE states) or records the target in CLogicLoading's static
 * fields and sets a flag that OnNotifyLoadLevelAllowed later turns into an additive load of the
 * loading scene. NotifyFinishedQuest, StartGame, MinigameFinished and BackToMenu feed into these
 * switches or start the save sequence in HandleSaveGame. Update advances that sequence by one step
 * per call unless the pause HUD is active. SceneLoaded finishes a scene switch by starting the
 * chosen quest and setting m_bAllowLupe.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanviVia
{
	public class CGameManager : CDralaviaManagerBase
	{

		/// <summary>
		/// Steps of the autosave sequence in the order HandleSaveGame walks them; each call moves
		/// at most one step, and the WAIT states hold until a delay or fade on the autosave HUD has
		/// finished.
		/// </summary>
		private enum eSAVE_STATE
		{
			eSAVE_NOTHING,
			eSAVE_TRIGGERED,
			eSAVE_INIT_SAVING,
			eSAVE_WAIT_SYMBOL_VIS,
			eSAVE_CALL_SAVE,
			eSAVE_WAIT_SAVE_FINISHD,

			eSAVE_RELEASE_SAVE,
			eSAVE_WAIT_SYMBOL_INVIS,
			eSAVE_SAVE_DONE_TRIGGER_NEXT_QUEST,

			eSAVE_DELAY_START_NEXT_QUEST

		}
		/// <summary>
		/// eSAVE_NOTHING means idle; NotifyFinishedQuest refuses to start a save unless the state
		/// is idle, and IsSaving reports any other value.
		/// </summary>
		private CGameManager.eSAVE_STATE m_eSaveState;


		/// <summary>
		/// Chooses the cursor image in Update (1 when true and no button is hovered, else 0);
		/// cleared by the menu, minigame and map paths, set by SceneLoaded and BackToScene.
		/// </summary>
		private bool m_bAllowLupe;

		/// <summary>
		/// Sent through m_EventDispatcher with the new EGameState after each SwitchGameState call
		/// that runs to completion.
		/// </summary>
		public static int EVENT_GAME_STATE_SWITCHED;

		private CGuiCursor m_guiCursor;

		/// <summary>
		/// Created in OnAddManager; its delays and visibility drive the wait states of
		/// HandleSaveGame, so a save must not start before OnAddManager has run.
		/// </summary>
		private CGuiHUDAutosave m_guiHUDAutosave;
        private CGuiHUDAppirator m_guiHUDAppirator;

		/// <summary>
		/// Holds the next quest between eSAVE_SAVE_DONE_TRIGGER_NEXT_QUEST and
		/// eSAVE_DELAY_START_NEXT_QUEST, so a quest in the current location starts one
		/// HandleSaveGame call after the save ends.
		/// </summary>
		private CQuestData m_delayStartNextQuest;

		/// <summary>
		/// Set by the MENU, GAME and MINIGAME routes of SwitchGameState and consumed by
		/// OnNotifyLoadLevelAllowed.
		/// </summary>
		private bool m_bTriggerLoadingScene;

		/// <summary>
		/// Cached on first access through Instance; fetched from CDralaviaMasterManager rather than
		/// created here.
		/// </summary>
		private static CGameManager sm_instance;

		private EGameState m_gameState;

		/// <summary>
		/// Logic built by the last CREATE state; the next SwitchGameState removes it from
		/// CLogicManager before doing anything else.
		/// </summary>
		private CLogic m_gameStateLogic;
	
		private CDralaviaEventDispatcher m_EventDispatcher;

		/// <summary>
		/// Non-null only after a CREATEGAME switch; while it is null, IsSceneReady returns false
		/// and the HUD getters return null.
		/// </summary>
		private CSceneLogic m_pSceneState;

		/// <summary>
		/// Quest picked by StartGame; SceneLoaded starts it if the quest controller has no current
		/// quest.
		/// </summary>
		private CQuestData m_CurQuest;
		
		/// <summary>
		/// Lazily caches whatever CDralaviaMasterManager holds for this type on first access.
		/// </summary>
		public static CGameManager Instance {
			get {
				if( sm_instance == null ) {
					sm_instance = CDralaviaMasterManager.Instance.Get<CGameManager>();
				}
				
				return sm_instance;
			}
		}

		public CGameManager()
		{
			// The dispatcher exists from construction, so listeners can be added before
			// OnAddManager runs.
			m_EventDispatcher = new CDralaviaEventDispatcher( this );
		}

		public void AddDralaviaEventListener( IDralaviaEventListener aEventListener )
		{
			m_EventDispatcher.AddDralaviaEventListener( aEventListener );
		}

		public void RemoveDralaviaEventListener( IDralaviaEventListener aEventListener )
		{
			m_EventDispatcher.RemoveDralaviaEventListener( aEventListener );
		}

		protected override void OnAddManager()
		{
			base.OnAddManager();
			// singleton instances - but not lazy - explicitely add here
			m_guiCursor = CLogicManager.Instance.AddLogic<CGuiCursor>();
			m_guiHUDAutosave = CLogicManager.Instance.AddLogic<CGuiHUDAutosave>();
            m_guiHUDAppirator = CLogicManager.Instance.AddLogic<CGuiHUDAppirator>();
		}

		protected override void OnRemoveManager()
		{
			base.OnRemoveManager();
		}

        public void InitialStartMenu()
        {
            SwitchGameState(EGameState.CREATEMENU, new CMenuLogicParams());
        }

        /// <summary>
        /// MENU, GAME and MINIGAME build no logic: they store the target state and params in
        /// CLogicLoading and flag a loading-scene load, and the CREATE variants build the logic
        /// later. The previous logic is removed first, so a throw below leaves no state logic and
        /// m_gameState unchanged.
        /// </summary>
        public void SwitchGameState(EGameState aState, CLogicParams aParams)
        {
            if (m_gameStateLogic != null)
            {
                CLogicManager.Instance.RemoveLogic(m_gameStateLogic);
                m_gameStateLogic = null;
            }

            CDralaviaDebug.LogError("SWITCH GAME STATE: " + aState);

            // Runs after the old logic is removed, so assets referenced only by it can be
            // unloaded.
            GC.Collect();
            Resources.UnloadUnusedAssets();

            switch (aState)
            {
                case EGameState.MENU:
                    {
                        CSoundManager.Instance.DestroyRandomAtmo();
                        CLogicLoading.startingState = EGameState.MENU;
                        CLogicLoading._params = aParams;
                        m_bTriggerLoadingScene = true;
                        break;
                    }
                case EGameState.GAME:
                    {
                        CSoundManager.Instance.DestroyRandomAtmo();
                        // The identifier picks the route: a "GameStateMG_" prefix turns into a
                        // MINIGAME load, the two "GameStateLyt" names become menu switches, and
                        // anything else loads a game scene.
                        CSceneLogicParams pSceneParams = aParams as CSceneLogicParams;
                        if (pSceneParams.m_Identifier.StartsWith("GameStateMG_"))
                        {
                            CAudioManager.Instance.StopAll();
                            // A fresh minigame params object carries only the identifier; for
                            // example "GameStateMG_x" loads with startingState MINIGAME and
                            // m_Identifier "GameStateMG_x".
                            CLogicMinigameBaseParams _params = new CLogicMinigameBaseParams();
                            _params.m_Identifier = aParams.m_Identifier;
                            CLogicLoading.startingState = EGameState.MINIGAME;
                            CLogicLoading._params = _params;
                            m_bTriggerLoadingScene = true;
                        }
                        else if (pSceneParams.m_Identifier.Equals("GameStateLytCredits"))
                        {
                            CMenuCredits.sbOpenWithAdvertisement = true;

                            CAudioManager.Instance.StopAll();
                            CSoundManager.Instance.DestroyRandomAtmo();
                            // The nested call sets m_gameState and dispatches the event itself;
                            // returning skips a second assignment and dispatch for GAME.
                            SwitchGameState(EGameState.MENU, new CMenuLogicParams(EMenu.CREDITS));
                            return;
                        }
                        else if (pSceneParams.m_Identifier.Equals("GameStateLytMenu"))
                        {
                            CAudioManager.Instance.StopAll();
                            CSoundManager.Instance.DestroyRandomAtmo();
                            SwitchGameState(EGameState.MENU, new CMenuLogicParams(EMenu.MAIN));
                            return;
                        }
                        else
                        {
                            CSoundManager.Instance.DestroyRandomAtmo();
                            CLogicLoading.startingState = EGameState.GAME;
                            CLogicLoading._params = aParams;
                            m_bTriggerLoadingScene = true;
                        }
                        break;
                    }
                case EGameState.MINIGAME:
                    {
                        CSoundManager.Instance.DestroyRandomAtmo();
                        CLogicLoading.startingState = EGameState.MINIGAME;
                        CLogicLoading._params = aParams;
                        m_bTriggerLoadingScene = true;
                        break;
                    }
                case EGameState.CREATEMENU:
                    {
                        m_bAllowLupe = false;
                        // The menu logic is built directly, with no loading scene, and the scene
                        // state is cleared so scene HUD getters return null.
                        m_gameStateLogic = CLogicManager.Instance.AddLogic<CMenuLogic>(aParams);
                        m_pSceneState = null;
                        break;
                    }
                case EGameState.CREATEGAME:
                    {
                        // Only "GameStateScene" is accepted; any other identifier throws after the
                        // previous logic has already been removed.
                        if (aParams.m_Identifier.Equals("GameStateScene"))
                        {
                            CDralaviaDebug.Log("Init SceneLogic");
                            m_gameStateLogic = CLogicManager.Instance.AddLogic<CSceneLogic>(aParams);
                            m_pSceneState = m_gameStateLogic as CSceneLogic;
                        }
                        else
                        {
                            throw new Exception("Invalid Mode " + aParams.m_Identifier);
                        }
                        break;
                    }
                case EGameState.CREATEMINIGAME:
                    {
                        m_bAllowLupe = false;
                        CLogicMinigameBaseParams _params = aParams as CLogicMinigameBaseParams;
                        // Runs on the same object that AddLogic receives, so the translated id is
                        // in place when the minigame logic is built.
                        _params.TranslateIdentifierToId();
                        m_gameStateLogic = CLogicManager.Instance.AddLogic<CLogicMinigameBase>(aParams);
                        m_pSceneState = null;
                        break;
                    }
                default:
                    {
                        throw new Exception("Game state " + aState + " not implemented.");
                    }
            }
            // Reached only by routes that neither threw nor returned early.
            m_gameState = aState;
            m_EventDispatcher.DispatchDralaviaEvent(EVENT_GAME_STATE_SWITCHED, m_gameState);
        }

        public EGameState getCurrentState()
        {
            return m_gameState;
        }

        protected override void OnNotifyLoadLevelAllowed()
        {
            if (m_bTriggerLoadingScene)
            {
                // Cleared before loading so the loading scene is loaded once per switch; Additive
                // keeps the scenes already loaded.
                m_bTriggerLoadingScene = false;

                SceneManager.LoadScene("LoadingScene", LoadSceneMode.Additive);
            }
        }

        protected override void OnUpdateManager( float aTimeElapsed )
		{
			base.OnUpdateManager( aTimeElapsed );

			// Drives the cursor and the save sequence once per manager update.
			Update();
		}

		protected override void OnLateUpdateManager()
		{
			base.OnLateUpdateManager();
		}

		public bool IsSceneReady
		{
			get
			{
				if( m_pSceneState == null)
				{
					return false;
				}

				return m_pSceneState.IsSceneReady; 
			}
		}

		public CGuiCursor GetHudCursor()
		{
			// Looked up through CLogicManager on every call rather than returned from m_guiCursor.
			return CDralaviaMasterManager.Instance.Get<CLogicManager>().GetLogic<CGuiCursor>();
		}
		
		public CGuiHUDBasic GetHudBasic()
		{
			if( m_pSceneState == null)
			{
				return null;
			}

			return m_pSceneState.GetHudBasic;
		}
		
		public CGuiHUDMap GetHudMap()
		{
			if( m_pSceneState == null)
			{
				return null;
			}

			return m_pSceneState.GetHudMap;
		}

		/// <summary>
		/// The next quest is looked up before the null check on _quest. No next quest ends in
		/// BackToMenu(true), which reaches the credits; a next quest with TriggerSaving starts the
		/// save sequence and runs its first step at once; otherwise the quest starts now or is
		/// queued until its location is reached.
		/// </summary>
		public void NotifyFinishedQuest(CQuestData _quest)
		{
			CQuestData ndata = CBaseDataHandler.GetDataHandler<CQuestDataHandler>().GetNextQuest(_quest);

			if(_quest == null)
			{
				CDralaviaDebug.Log("NotifyFinishedQuest: NULL");

			}else{

				CDralaviaDebug.Log("NotifyFinishedQuest: "+_quest.ToString());
			}

			if(ndata == null)
			{
				BackToMenu(true);
			}else{

				if(ndata.TriggerSaving)
				{
					// The save sequence looks up the next quest from LastQuest again, so the
					// finished quest must be the controller's last one.
					if(CQuestController.Instance.LastQuest != _quest)
					{
						throw new InvalidOperationException("Trigger Save is not possible while Quest Mismatch");
					}
					
					if(m_eSaveState != eSAVE_STATE.eSAVE_NOTHING)
					{
						throw new InvalidOperationException("Trigger Save is not possible while Saving is in progress");
					}
					
					// HandleSaveGame is called once here; later steps come from Update.
					m_eSaveState = eSAVE_STATE.eSAVE_TRIGGERED;
					HandleSaveGame();
				}
				else
				{
				
					// In another location the quest is queued, and a full scene switch happens
					// only when CLocationManager says one is needed; otherwise only NextLocation
					// changes.
					if( !CLocationManager.Instance.IsCurLocation(ndata.Location)  )
					{
						// start quest delayed until loading is done
						CQuestController.Instance.StartQuestDelayed(ndata);

						if(CLocationManager.Instance.CheckSceneSwitchNeccessary(ndata.Location))
						{
							CLocationManager.Instance.NextLocation = ndata.Location;
							
							CSceneLogicParams _params = new CSceneLogicParams();
							_params.m_Identifier = "GameStateScene";
							Instance.SwitchGameState( EGameState.GAME, _params );

						}else{
							
							CLocationManager.Instance.NextLocation = ndata.Location;
							
						}
						
					}else{
						CQuestController.Instance.StartQuest(ndata);
					}
					
				}
			}
		}
		
		/// <summary>
		/// bNew stops any quest and picks the quest at InitialQuestIdx; otherwise the profile's
		/// quest UID is used, where -1 means none stored and falls back to the quest at index 0.
		/// The chosen UID is written back to the profile, and the game scene is loaded at the
		/// quest's location.
		/// </summary>
		public void StartGame(bool bNew)
		{
			string lastLocation = "";

			// start new quest
			CQuestDataHandler qdh = CBaseDataHandler.GetDataHandler<CQuestDataHandler>();

			if(bNew)
			{
				CQuestController.Instance.StopQuest();
				m_CurQuest = qdh.GetQuest(CQuestController.Instance.InitialQuestIdx);
			}else{
								
				CDralaviaDebug.Log("TRY START SAVEGAME QUEST: "+CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().GetCurQuestUID().ToString());
				int iQuidUID = CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().GetCurQuestUID();
				
				if(iQuidUID == -1)
				{
					m_CurQuest = qdh.GetQuest(0);
				}else{
					// An unknown UID yields null and ends in the "Invalid Quest" throw below.
					m_CurQuest = CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestData>(iQuidUID) as CQuestData;
				}
			}
			
			
			if(m_CurQuest != null)
			{
				lastLocation = m_CurQuest.Location;
				
				CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().SetCurQuestUID(m_CurQuest.uid);

			}else{
				throw new Exception("Invalid Quest");
			}

			if( string.IsNullOrEmpty( lastLocation ) ) {
				// Fallback location when the quest names none.
				lastLocation = "Schrottplatz";
			}

			CLocationManager.Instance.NextLocation = lastLocation;

			// Cleared so HUD getters return null until the CREATEGAME switch sets a new scene
			// state.
			ClearSceneState();


			CSceneLogicParams _params = new CSceneLogicParams();
			_params.m_Identifier = "GameStateScene";
			Instance.SwitchGameState( EGameState.GAME, _params );
			
		}
		
		
		
		/// <summary>
		/// A running minigame task means the minigame was part of a quest, so it is handled as that
		/// quest's completion; otherwise the player returns to the main menu.
		/// </summary>
		public void MinigameFinished()
		{
			if(CQuestController.Instance != null && CQuestController.Instance.HasRunningMinigameTask())
			{
				CQuestController.Instance.StopQuest();
				CLocationManager.Instance.Reset();
				NotifyFinishedQuest(CQuestController.Instance.LastQuest);
				
			}else{
				
				BackToMenu(false);
			}
		}

		/// <summary>
		/// Resets UI, sound, quest and location state, then asks for GAME with a "GameStateLyt"
		/// identifier, which SwitchGameState turns into a MENU switch to the credits or the main
		/// menu.
		/// </summary>
		public void BackToMenu(bool _bToCredits)
		{
			CGuiHUDAppirator.AppiratorEnabled = false;
			CGuiButton.s_iPrioOverLimit = -99999;

			Instance.GetHudCursor().EnableTriggerSound = false;
			if( Instance.GetHudBasic() != null )
				Instance.GetHudBasic().BackButtonSubAllowed = true;

			CSoundManager.Instance.ChangeMusicTo(null);
			CSoundManager.Instance.DestroyAtmo();
			CSoundManager.Instance.DestroyRandomAtmo();
			CSoundManager.Instance.LoadHelpButtonFile(-1);
			CAudioManager.Instance.StopAll();
			if(CQuestController.Instance != null)
			{
				CQuestController.Instance.Reset();
			}
			
			if(CLocationManager.Instance != null)
			{
				CLocationManager.Instance.Reset();
			}

			
			CSceneLogicParams _params = new CSceneLogicParams();
			if( _bToCredits )
			{
				_params.m_Identifier = "GameStateLytCredits";
			}else{
				_params.m_Identifier = "GameStateLytMenu";
			}
			Instance.SwitchGameState( EGameState.GAME, _params );
			
			CItemDataHandler	_pItemDataHandler = CBaseDataHandler.GetDataHandler<CItemDataHandler>();
			
			if(_pItemDataHandler != null)
				_pItemDataHandler.ResetAllObjects();
		}

		public void ClearSceneState()
		{
			m_pSceneState = null;
		}

		/// <summary>
		/// Proceeds only when a scene state exists, that is after a CREATEGAME switch; a scene
		/// loaded from the menu just logs and returns.
		/// </summary>
		public void SceneLoaded()
		{
			if(m_pSceneState == null)
			{
				CDralaviaDebug.Log("Scene Loaded without sceneState");
				return;
			}

			CLocationManager.Instance.NotifyExternalLoadedScene();

			CDralaviaDebug.Log("SetupCam OnStart");
			GetHudCursor().EnableCursor(false, false);
			if( CLocationManager.Instance !=null )
			{
				CLocationManager.Instance.InitSceneCamToSubs();
			}
			
			if(CQuestController.Instance.CurrentQuest==null)
			{
				CDralaviaDebug.Log("TryStartQuest: NULL");

			}else{
				CDralaviaDebug.Log("TryStartQuest: "+CQuestController.Instance.CurrentQuest.uid.ToString());
				
			}

			// A quest the controller already has is kept; m_CurQuest from StartGame is used only
			// when there is none.
			if(CQuestController.Instance.CurrentQuest == null)
			 CQuestController.Instance.StartQuest(m_CurQuest);
			
			
			m_bAllowLupe = true;

		}

		public void Update()
		{
			// Returning here also freezes the save sequence while paused.
			if(CGuiHUDPause.IsPaused)
				return;
			
			if(!m_bAllowLupe || CGuiManager.Instance.IsAnyButtonOver())
			{
				Instance.GetHudCursor().SetCursorImage(0);
			}else{
				Instance.GetHudCursor().SetCursorImage(1);
			}

			HandleSaveGame();
		}

		public void ChangeToMap(bool bEnableButtons)
		{
			// Disables m_bAllowLupe, switches to the map music, stops atmosphere sound and shows
			// the map HUD when a scene state exists.
			m_bAllowLupe = false;
			
			CSoundManager.Instance.ChangeMusicTo( "msc_ddfk_map" );
			CSoundManager.Instance.DestroyAtmo();
			CSoundManager.Instance.DestroyRandomAtmo();

			
			EnableCursor(true, true);
			
			if( Instance.GetHudBasic() != null )
				Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_MAP, bEnableButtons);
			
			if(Instance.GetHudMap() != null)
			{
				Instance.GetHudMap().SetVisible(true, 0.5f);
			}
		}
		
		public void BackToScene(bool bEnableButtons)
		{
			// Re-enables m_bAllowLupe and hides the map HUD; the basic HUD mode and music are not
			// changed here.
			m_bAllowLupe = true;
			EnableCursor(true, true);

			if(Instance.GetHudMap() != null)
			{
				Instance.GetHudMap().SetVisible(false, 0.5f);
			}

			
		}
		
		public void EnableCursor( bool bEnabled, bool bShow )
		{
			// Does nothing when no cursor logic is registered.
			if( Instance.GetHudCursor() == null )
			{
				return;
			}
			
			Instance.GetHudCursor().EnableCursor( bEnabled, bShow );
		}

		/// <summary>
		/// Advances the save state by one step per call; waiting states return without changing it,
		/// and eSAVE_NOTHING has no case, so nothing happens when idle. The order is: wait for the
		/// appirator to hide, show the save symbol, wait 0.75, start a 1.0 delay and save, wait for
		/// the delay, hide the symbol, wait until it is hidden, then route to the next quest.
		/// </summary>
		private void HandleSaveGame()
		{
			switch(m_eSaveState)
			{
				// wait for event trigger
				case eSAVE_STATE.eSAVE_TRIGGERED:
				{
					if(CGuiHUDAppirator.AppiratorVisible)
					{
						return;
					}

					// Set next Quest Start
					CQuestData qdata = CBaseDataHandler.GetDataHandler<CQuestDataHandler>().GetNextQuest(CQuestController.Instance.LastQuest);
					if(qdata != null)
					{
						// The next quest's UID is stored in the profile before SaveGame runs, so
						// the save resumes at that quest; the final step reads it back.
						CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().SetCurQuestUID(qdata.uid);

						// Hide Menu
						if(Instance.GetHudBasic() != null)
							Instance.GetHudBasic().MenuRoot.Enabled = Instance.GetHudBasic().MenuRoot.RenderActive = false;
						
						// Start Save Symbol
						if(Instance.GetHudCursor() != null)
							Instance.GetHudCursor().SetAutosaveVis(true);

						// wait for vis
						m_eSaveState = eSAVE_STATE.eSAVE_INIT_SAVING;

						CGuiHUDAppirator.AppiratorEnabled = false;
					}else{
						// Reached when LastQuest has no next quest.
						throw new InvalidOperationException("Trigger Save is not possible while Saving is in progress");
					}
					break;
				}
				case eSAVE_STATE.eSAVE_INIT_SAVING:
				{

					// symbol may appear
					m_guiHUDAutosave.SetVisible(true, 0.5f);

					//delay save trigger
					m_guiHUDAutosave.StartDelay(0.75f);
					m_eSaveState = eSAVE_STATE.eSAVE_WAIT_SYMBOL_VIS;
					break;
				}
				case eSAVE_STATE.eSAVE_WAIT_SYMBOL_VIS:
				{
					// wait for delay
					if(!m_guiHUDAutosave.IsDelayFinished())
					{
						return;
					}
					
					m_eSaveState = eSAVE_STATE.eSAVE_CALL_SAVE;
					break;
				}
				case eSAVE_STATE.eSAVE_CALL_SAVE:
				{
					
					// delay just for fun
					m_guiHUDAutosave.StartDelay(1.0f);
					
					CDralaviaMasterManager.Instance.Get<CPersistenceManager>().SaveGame();
					
					m_eSaveState = eSAVE_STATE.eSAVE_WAIT_SAVE_FINISHD;
					break;
				}
				case eSAVE_STATE.eSAVE_WAIT_SAVE_FINISHD:
				{
					// wait for delay
					if(!m_guiHUDAutosave.IsDelayFinished())
					{
						return;
					}
					
					m_eSaveState = eSAVE_STATE.eSAVE_RELEASE_SAVE;

					break;
				}
				case eSAVE_STATE.eSAVE_RELEASE_SAVE:
				{
					// tell end
					m_guiHUDAutosave.SetVisible(false, 0.5f);
					m_eSaveState = eSAVE_STATE.eSAVE_WAIT_SYMBOL_INVIS;
					break;
				}
				case eSAVE_STATE.eSAVE_WAIT_SYMBOL_INVIS:
				{
					// wait until invisible
					if(m_guiHUDAutosave.GetVisible())
					{
						return;
					}
					
					m_eSaveState = eSAVE_STATE.eSAVE_SAVE_DONE_TRIGGER_NEXT_QUEST;
					break;
				}
				case eSAVE_STATE.eSAVE_SAVE_DONE_TRIGGER_NEXT_QUEST:
				{
					// Reset to idle first; the same-location branch below sets it again to delay
					// the quest start.
					m_eSaveState = eSAVE_STATE.eSAVE_NOTHING;

					int iQuidUID = CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().GetCurQuestUID();
					CQuestData qData = CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestData>(iQuidUID);

					bool bShowMenu;

					if(qData != null)
					{
						bShowMenu = false;
						// Same routing as NotifyFinishedQuest, except that a quest in the current
						// location waits one more call. The menu is shown again unless a full
						// scene switch was started.
						if(!CLocationManager.Instance.IsCurLocation(qData.Location)  )
						{
							// start quest delayed until loading is done
							CQuestController.Instance.StartQuestDelayed(qData);
							
							if(CLocationManager.Instance.CheckSceneSwitchNeccessary(qData.Location))
							{
								CLocationManager.Instance.NextLocation = qData.Location;
								
								CSceneLogicParams _params = new CSceneLogicParams();
								_params.m_Identifier = "GameStateScene";
								Instance.SwitchGameState( EGameState.GAME, _params );
								
							}else{
								
								CLocationManager.Instance.NextLocation = qData.Location;

								bShowMenu = true;
								
							}
							
						}else{
							bShowMenu = true;
							m_delayStartNextQuest = qData;
							m_eSaveState = eSAVE_STATE.eSAVE_DELAY_START_NEXT_QUEST;
						}

						if(bShowMenu && Instance.GetHudBasic() != null)
						{
							Instance.GetHudBasic().MenuRoot.Enabled = Instance.GetHudBasic().MenuRoot.RenderActive = true;
							Instance.GetHudBasic().ChangeMode(CGuiHUDBasic.eMODE.MODE_NONE, false);
						}
						
						if(Instance.GetHudCursor() != null)
							Instance.GetHudCursor().SetAutosaveVis(false);

						return;
					}else{
						throw new InvalidOperationException("Save Error - cant fetch QuestUID");
					}
				}
				case eSAVE_STATE.eSAVE_DELAY_START_NEXT_QUEST:
				{
					// Runs one call after the save finished, and then returns the sequence to
					// idle.
					CQuestController.Instance.StartQuest(m_delayStartNextQuest);

					m_eSaveState = eSAVE_STATE.eSAVE_NOTHING;
					m_delayStartNextQuest = null;
					break;
				}
			}
		}

		public bool IsSaving()
		{
			// True from the trigger until the sequence returns to idle, including the final delay
			// step.
			return(m_eSaveState!=eSAVE_STATE.eSAVE_NOTHING);
		}
	}
}
