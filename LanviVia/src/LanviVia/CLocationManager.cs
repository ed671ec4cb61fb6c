/*
 * Builds lookup tables of every main, sub and closeup location from the scene's
 * CLocationDataHandler, and tracks which location and which Unity scene are current. Sub and
 * closeup locations resolve to their main location's scene file. Moving between locations that
 * share a file therefore changes only the current location, while a different file needs a scene
 * load. A switch goes either through NextLocation and NotifyExternalLoadedScene, when the game
 * manager loads the scene, or through HandleLocationChanged, which loads additively and lets
 * OnUpdateManager announce the change once the scene reports loaded. Both paths broadcast the
 * change to data handlers, quest and dialog controllers, camera users and the sound manager.
 */
using UnityEngine;
using System.Collections.Generic;
using MelveLio;
using UnityEngine.SceneManagement;

namespace LanviVia
{
    /// <summary>
    /// CLocationManager
    /// Stores all location-data: main, sub and closeup locations and their scene files, and handles switching between them.
    /// </summary>
    public class CLocationManager : CDralaviaManagerBase
    {
		/// <summary>
		/// While this is false, both OnUpdateManager and HandleLocationChanged return without doing
		/// anything.
		/// </summary>
		public static bool sm_bEditorUpdateEnabled= false;
		private bool m_bTriggerLoaded= false; // guard to send 'onSceneChange' message only once after loaded

        public static CLocationManager Instance { get { return sm_instance; } }
		
		private bool m_bInitialized= false;
		
        private CLocationDataHandler m_LocationDataHandler = null;

        /// <summary>
        /// The Unity scene that holds the current location; its name is compared with scene file
        /// strings, so those strings are scene names.
        /// </summary>
        private Scene m_CurLoadedScene= new Scene();
        private string m_szCurLoadedLocation = "";
        /// <summary>
        /// The previous distinct location, maintained by the CurLocation setter; InitLocationSounds
        /// uses it to decide whether to play the jingle.
        /// </summary>
        private string m_szLastLoadedLocation = "";
            
        private Dictionary<string, CLocationMain> m_MainLocationList= new Dictionary<string, CLocationMain>(); 
        private Dictionary<string, CLocationBase> m_SubLocationList= new Dictionary<string, CLocationBase>(); 
        private Dictionary<string, CLocationBase> m_CloseupLocationList= new Dictionary<string, CLocationBase>(); 
		/// <summary>
		/// Maps each sub location name to its main location name; closeups are not entered here.
		/// </summary>
		private Dictionary<string, string>   	  m_SubToMainList= new Dictionary<string, string>(); 

        private Dictionary<string, string>        m_LocationsToScene = new Dictionary<string, string>(); // Locationname to Scene

        private static CLocationManager sm_instance = null;

        protected struct SNextLocationData
        {
            public string szLocationFile;
            public string szLocationName;
            public SNextLocationData(string _szFile, string _szLocationName)
            {
                szLocationFile = _szFile;
                szLocationName = _szLocationName;
            }
        };
        /// <summary>
        /// Pending target, set by NextLocation and consumed by NotifyExternalLoadedScene; empty
        /// strings mean nothing is pending.
        /// </summary>
        private SNextLocationData m_NextLocation= new SNextLocationData("","");  
        public CLocationManager()
        {
            // Only the first manager constructed becomes the static Instance; later instances do
            // not replace it.
            if (sm_instance == null)
                sm_instance = this;
        }

        /// <summary>
        /// Clears current, previous and pending location state but keeps the tables built by
        /// InitLocationHandler.
        /// </summary>
        public void Reset()
        {
            CurLocation = "";
            m_szLastLoadedLocation = "";
            m_CurLoadedScene = new Scene();
            m_bTriggerLoaded = false;
            m_NextLocation = new SNextLocationData("", "");
        }
		
        protected override void OnAddManager()
        {
            base.OnAddManager();
            InitLocationHandler();
			// Set only after InitLocationHandler returns, so a failed initialisation leaves
			// Initialized false.
			m_bInitialized= true;
        }

        protected override void OnRemoveManager()
        {
            base.OnRemoveManager();
			
        }

		public void InitLocationHandler()
		{
            // Every table is rebuilt from scratch, so calling this again reloads the data instead
            // of failing on duplicate keys.
            m_MainLocationList.Clear();
            m_SubLocationList.Clear();
            m_CloseupLocationList.Clear();
			m_SubToMainList.Clear();
            m_LocationsToScene.Clear();

            m_LocationDataHandler = Object.FindObjectOfType<CLocationDataHandler>();
            if (m_LocationDataHandler == null)
            {
                throw new System.Exception("Location Data Handler not found!!!");
            }

            for (int i = 0; i < m_LocationDataHandler.NumLocations; i++)
            {
                CLocationMain mainLocation = m_LocationDataHandler.GetLocation(i);
                string locationName = mainLocation.m_MainScene.m_LocationName;
                // A name must be unique across the main, sub and closeup tables together; that
                // also guarantees the Add into m_LocationsToScene never meets a duplicate.
                if (m_MainLocationList.ContainsKey(locationName))
                {
                    // locationname is only allowed once
                    throw new System.Exception("MainScene already Registered !!! (" + locationName + ") as MainScene");
                }
                if (m_SubLocationList.ContainsKey(locationName))
                {
                    // locationname is only allowed once
                    throw new System.Exception("MainScene already Registered !!! (" + locationName + ") as SubScene");
                }
                if (m_CloseupLocationList.ContainsKey(locationName))
                {
                    // locationname is only allowed once
                    throw new System.Exception("MainScene already Registered !!! (" + locationName + ") as CloseupScene");
                }
				// If a later entry throws, the tables stay partly filled with the locations
				// registered before it.
				m_MainLocationList.Add(locationName, mainLocation);
                m_LocationsToScene.Add(locationName, mainLocation.m_szSceneFile);
				
				// extract subscenes
				for(int s=0; s<mainLocation.NumSubLocations; s++)
				{
					CLocationBase loc= mainLocation.m_SubScenes[s];
					string locName= loc.m_LocationName;
                    if (m_MainLocationList.ContainsKey(locName))
                    {
                        // locationname is only allowed once
                        throw new System.Exception("SubScene already Registered !!! (" + locName + ") as MainScene");
                    }
                    if (m_SubLocationList.ContainsKey(locName))
                    {
                        // locationname is only allowed once
                        throw new System.Exception("SubScene already Registered !!! (" + locName + ") as SubScene");
                    }
                    if (m_CloseupLocationList.ContainsKey(locName))
                    {
                        // locationname is only allowed once
                        throw new System.Exception("SubScene already Registered !!! (" + locName + ") as CloseupScene");
                    }
					m_SubLocationList.Add(locName, loc);
					m_SubToMainList.Add(locName, locationName);
                    // A sub location maps to its main location's scene file, so switching between
                    // a main location and its subs needs no scene load.
                    m_LocationsToScene.Add(locName, mainLocation.m_szSceneFile);
				}

                // extract closeups
                for (int c = 0; c < mainLocation.NumCloseupLocations; c++)
                {
                    CLocationBase loc = mainLocation.m_CloseupScenes[c];
                    string locName = loc.m_LocationName;
                    if (m_MainLocationList.ContainsKey(locName))
                    {
                        // locationname is only allowed once
                        throw new System.Exception("CloseupScene already Registered !!! (" + locName + ") as MainScene");
                    }
                    if (m_SubLocationList.ContainsKey(locName))
                    {
                        // locationname is only allowed once
                        throw new System.Exception("CloseupScene already Registered !!! (" + locName + ") as SubScene");
                    }
                    if (m_CloseupLocationList.ContainsKey(locName))
                    {
                        // locationname is only allowed once
                        throw new System.Exception("CloseupScene already Registered !!! (" + locName + ") as CloseupScene");
                    }
                    // Closeups also reuse the main scene file but are left out of m_SubToMainList,
                    // so GetMainsceneFromSubscenes returns an empty string for them.
                    m_CloseupLocationList.Add(locName, loc);
                    m_LocationsToScene.Add(locName, mainLocation.m_szSceneFile);
                }
			}
            
			// Checked only after the loop, so a handler with zero locations fails here.
			if(m_MainLocationList.Keys.Count==0) {
				throw new System.Exception("No Main Scene Defined");
			}
		}
        
		public bool Initialized {
            get {
                return m_bInitialized;
            }
        }

        public string CurLocation {
		
			get {
                return m_szCurLoadedLocation;
            }
			
			// An empty or null value clears the previous location too, and a value equal to the
			// current one changes nothing. Example: setting A, then B, then B again leaves current
			// B and previous A.
			private set {
				if(string.IsNullOrEmpty(value)) {
					m_szLastLoadedLocation= "";
					m_szCurLoadedLocation= value;
					return;
				}
				
				if(m_szCurLoadedLocation!=value) {
					m_szLastLoadedLocation= m_szCurLoadedLocation;
					m_szCurLoadedLocation= value;
				}
			}
		}
		
        public CLocationBase GetCurLocationData()
        {
            return GetLocationDataByName(CurLocation);
        }


        public CLocationBase GetLocationDataByName(string _szLocation)
        {
            // Returns null until InitLocationHandler has found a handler. Lookup order is main,
            // sub, closeup; for a main name the entry's m_MainScene is returned, not the
            // CLocationMain itself.
            if (m_LocationDataHandler == null || string.IsNullOrEmpty(_szLocation))
                return null;

            if (m_MainLocationList.ContainsKey(_szLocation))
            {
                return m_MainLocationList[_szLocation].m_MainScene;
            }
            if (m_SubLocationList.ContainsKey(_szLocation))
            {
                return m_SubLocationList[_szLocation];
            }
            if(m_CloseupLocationList.ContainsKey(_szLocation))
            {
                return m_CloseupLocationList[_szLocation];
            }
			
            return null;
        }
		
		public string GetCurLocationSceneFileName()
        {
            CLocationBase baseLoc = GetCurLocationData();
            if (baseLoc != null)
            {
                // Resolves through the location data's own name, which gives the main scene file
                // for sub and closeup locations as well.
                return GetLocationSceneFile( baseLoc.m_LocationName );
            }
            return null;
        }

        /// <summary>
        /// Hands the current location's camera to the trigger manager and the HUD cursor; with no
        /// current location both receive null.
        /// </summary>
        public void InitSceneCamToSubs()
        {
            if (CTriggerManager.Instance!=null)
            {
                CTriggerManager.Instance.SetActiveCamera(GetCurLocationCamUnityComponent());
            }
            if(CGameManager.Instance!=null) {
                CGameManager.Instance.GetHudCursor().SetSceneCamera(Instance.GetCurLocationCam());
            }
        }
		
		public CScrollZoomCameraOrtho GetCurLocationCam()
		{
			CLocationBase baseLoc= GetCurLocationData();
			
			if(baseLoc!=null) {
				return baseLoc.m_LocationCamera.GetCamera();
			}
			
			return null;
		}
		
		/// <summary>
		/// Prefers the Camera component on the scroll-zoom camera; only when there is none does it
		/// fall back to the location camera's own Unity camera accessor.
		/// </summary>
		public Camera GetCurLocationCamUnityComponent()
		{
			CScrollZoomCameraOrtho cam= GetCurLocationCam();
			if(cam!=null) {
				return cam.GetComponent<Camera>();
			}
			
			CLocationBase baseLoc= GetCurLocationData();
			
			if(baseLoc!=null) {
				return baseLoc.m_LocationCamera.GetCameraUnityComponent();
			}
			
			return null;
		}
		
        /// <summary>
        /// List of possible MainScenes
        /// </summary>
        public List<string> MainScenes
        {
            get
            {
                // Returns a fresh copy of the keys, so callers can change the list without
                // touching the table.
                return new List<string>(m_MainLocationList.Keys);
            }
        }
		
		public List<string> GetSubscenesOf(string mainScene)
		{
			// Each failure case (empty name, unknown name, null entry) yields a new empty list
			// rather than null.
			if(string.IsNullOrEmpty(mainScene)) return new List<string>();

			CLocationMain main= null;
			if(m_MainLocationList.TryGetValue(mainScene, out main)==false)	return new List<string>();
			if(main==null) return new List<string>();
			
			return main.SubLocationList();
		}

        public List<string> GetCloseupScenesOf(string _location)
        {
            if (string.IsNullOrEmpty(_location)) return new List<string>();
            CLocationBase parentData;
            List<string> sceneList = new List<string>();
            // Scans every closeup and resolves its parent through the global UID lookup, keeping
            // those whose parent's name matches; the parent can be a main or a sub location.
            // Closeups whose parent UID resolves to nothing are skipped.
            foreach( var closeup in m_CloseupLocationList)
            {
                parentData = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(closeup.Value.m_ParentLocationUid);
                if(parentData!=null)
                {
                    if( parentData.m_LocationName == _location)
                        sceneList.Add(closeup.Key);
                }
            }
            return sceneList;
        }

        
		public string GetMainsceneFromSubscenes(string subScene)
		{
			if(string.IsNullOrEmpty(subScene)) return "";
			
			if(m_SubToMainList.ContainsKey(subScene)) {
				return m_SubToMainList[subScene];
			}
			return "";
		}

        public bool IsMainScene(string _scene)
        {
            // An empty name counts as a main scene here, whereas the other Is checks return false
            // for it.
            if(string.IsNullOrEmpty(_scene))    return true;
            return m_MainLocationList.ContainsKey(_scene);
        }

        public bool IsSubScene(string _scene)
        {
            if(string.IsNullOrEmpty(_scene))    return false;
            return m_SubLocationList.ContainsKey(_scene);
        }

        public bool IsCloseupScene(string _scene)
        {
            if(string.IsNullOrEmpty(_scene))    return false;
            return m_CloseupLocationList.ContainsKey(_scene);
        }

        public bool IsChildScene(string _scene)
        {
            if(string.IsNullOrEmpty(_scene))    return false;
			return IsCloseupScene(_scene) || IsSubScene(_scene);
        }
		
        public string GetLocationSceneFile(string _locationName)
        {
            if(string.IsNullOrEmpty( _locationName )) return "";
            if (m_LocationsToScene.ContainsKey(_locationName))
            {
                return m_LocationsToScene[_locationName];
            }
            return "";
        }

        public bool IsCurLocation(string _location)
        {
            // An empty name also counts as the current location.
            return CurLocation == _location || string.IsNullOrEmpty( _location);
        }

        public bool CheckSceneSwitchNeccessary(string _newLocation)
        {
            // True only when the two names resolve to different scene files. Example: main M and
            // its sub S share a file, so going from M to S gives false; a name with no scene file
            // resolves to an empty string and so differs from any registered current location.
            if (CurLocation == _newLocation || string.IsNullOrEmpty(_newLocation))  return false;
            if (GetLocationSceneFile(CurLocation) != GetLocationSceneFile(_newLocation))
                return true;

            return false;
        }

        /// <summary>
        /// Broadcast for a Unity scene change: first every active CBaseDataHandler in the loaded
        /// scenes, then the quest and dialog controllers if present. Callers run it before
        /// ProcessOnLocationChanged.
        /// </summary>
        private void ProcessOnSceneChanged()
        {
            CBaseDataHandler[] baseHandlers = GameObject.FindObjectsOfType<CBaseDataHandler>();
            foreach (CBaseDataHandler handler in baseHandlers)
                handler.OnSceneChanged();

            if(CQuestController.Instance!=null)
                CQuestController.Instance.OnSceneChanged();

            if (CDialogController.Instance != null)
                CDialogController.Instance.OnSceneChanged();
        }
        /// <summary>
        /// Runs after every location change, whether or not a scene was loaded: handlers first,
        /// then camera hookup, then quest and dialog controllers, then location sounds with the
        /// jingle allowed.
        /// </summary>
        private void ProcessOnLocationChanged(string _newLocation)
        {
            CBaseDataHandler[] baseHandlers = GameObject.FindObjectsOfType<CBaseDataHandler>();
            foreach (CBaseDataHandler handler in baseHandlers)
                handler.OnLocationChanged(_newLocation);
           
			InitSceneCamToSubs();

            if (CQuestController.Instance != null)
                CQuestController.Instance.OnLocationChanged(_newLocation);

            if (CDialogController.Instance != null)
                CDialogController.Instance.OnLocationChanged(_newLocation);

			// init static sounds
			InitLocationSounds(false);
        }
		
		/// <summary>
		/// Music, atmosphere and random atmosphere each use the current location's sound definition
		/// when its file is set, and otherwise the parent location's definition. The jingle comes
		/// only from the current definition. With no current location, all three channels are reset
		/// to null.
		/// </summary>
		public void InitLocationSounds(bool bWithoutJingle)
		{			
			if(CSoundManager.Instance!=null && Instance!=null) {
				
				CLocationBase baseLocation = Instance.GetCurLocationData();
	            if (baseLocation != null)
				{
					CLocationBase parentLocation = CBaseDataHandler.GetDataObjectByUIDOrNull<CLocationBase>(baseLocation.m_ParentLocationUid);

					CLocationSoundDefinition curLocationSound = baseLocation.CalcCurrentSoundDefinition();
					CLocationSoundDefinition parentLocationSound = null;
					if (parentLocation!=null)
						parentLocationSound=parentLocation.CalcCurrentSoundDefinition();
					
					List<string> mainToSubNames= null;
					CLocationBase lastLocation= GetLocationDataByName(m_szLastLoadedLocation);
					if(lastLocation!=null) mainToSubNames= lastLocation.GetParentLocationNameList();
					
					// The jingle is suppressed when the current location appears in the name list
					// from the previous location's GetParentLocationNameList, such as when moving
					// from a location back to one of its listed parents.
					bool bPlayJingle= !bWithoutJingle;
					if(mainToSubNames!=null) {
						if(bPlayJingle && mainToSubNames.Count>0 &&
						   CurLocation!=m_szLastLoadedLocation &&
						   mainToSubNames.Contains(CurLocation)) {
							// 'last' is in fallback parent-list ..
							bPlayJingle= false;
						}
					}
					CDralaviaDebug.LogError("Init Sound Location Switch: "+CurLocation+" Old: "+m_szLastLoadedLocation);

					if(curLocationSound!=null) {
						CDralaviaDebug.LogError("InitLocationSounds: \n"+curLocationSound.ToString());
					} else if (parentLocationSound != null){
						CDralaviaDebug.LogError("InitLocationSounds (Parent): \n" + parentLocationSound.ToString());
					}

					if(curLocationSound!=null && curLocationSound.m_JingleFile.IsSfxSet) {
						if(bPlayJingle) {
							CSoundManager.Instance.PlayJingle(curLocationSound.m_JingleFile.SoundFile);
						}
					}
					
					if(curLocationSound!=null && curLocationSound.m_MusicFile.IsSfxSet) {
						CSoundManager.Instance.ChangeMusicTo(curLocationSound.m_MusicFile.SoundFile);
					} else {
						if (parentLocationSound != null)
							CSoundManager.Instance.ChangeMusicTo(parentLocationSound.m_MusicFile.SoundFile);
					}
					if(curLocationSound!=null && curLocationSound.m_AtmoFile.IsSfxSet) {
						CSoundManager.Instance.PlayAtmo(curLocationSound.m_AtmoFile.SoundFile);
					} else {
						if (parentLocationSound != null)
							CSoundManager.Instance.PlayAtmo(parentLocationSound.m_AtmoFile.SoundFile);
					}
					if(curLocationSound!=null && curLocationSound.m_RndAtmoFile.IsSfxSet) {
						CSoundManager.Instance.PlayRandomAudio(curLocationSound.m_RndAtmoFile.SoundFile);
					} else {
						if (parentLocationSound != null)
							CSoundManager.Instance.PlayRandomAudio(parentLocationSound.m_RndAtmoFile.SoundFile);
					}
					
				} else {
					// reset sounds..
					CSoundManager.Instance.ChangeMusicTo(null);
					CSoundManager.Instance.PlayAtmo((string)null);
					CSoundManager.Instance.PlayRandomAudio(null);
				}
			}
		}
		
        /// <summary>
        /// Drops any pending target and forgets both the current and the previous location.
        /// </summary>
        public void ClearCurNextLocation()
        {
            m_NextLocation = new SNextLocationData("", "");
            CurLocation = "";
			m_szLastLoadedLocation= "";
        }

        public string NextLocation {
            get {
                return m_NextLocation.szLocationName;
            }
            set {
                // Throws for a name that has no registered scene file.
                string szScenefile= Instance.GetLocationSceneFile(value);
                if(string.IsNullOrEmpty(szScenefile)) {
                    throw new System.Exception("CLocationManager: Cant Switch to Scene while Invalid (" + value +")");
                }
                else
                {
                    // If a different Unity scene is loaded, only the pending target is stored, and
                    // a later NotifyExternalLoadedScene completes the switch. If the file is
                    // already loaded, the switch completes at once: CurLocation is set before the
                    // notify, so the notify sees no scene switch and broadcasts only the location
                    // change.
                    if (m_CurLoadedScene.name != szScenefile )
                    {
                        // new scene needs load
                        m_NextLocation = new SNextLocationData(szScenefile, value);
                    }
                    else
                    {
                        // scene already there
               	        m_NextLocation = new SNextLocationData(szScenefile, value);
						CurLocation = value;
                        Instance.NotifyExternalLoadedScene();
                    }
                }
            }
        }

        public string NextLocationFile
        {
            get { return m_NextLocation.szLocationFile;  }
        }

		/// <summary>
		/// Completes a pending switch once its scene is loaded; NextLocation must have been set
		/// beforehand or this throws.
		/// </summary>
		public void	NotifyExternalLoadedScene()
		{
			if(string.IsNullOrEmpty(m_NextLocation.szLocationFile) || string.IsNullOrEmpty(m_NextLocation.szLocationName)) {
				throw new System.Exception("CLocationManager: Invalid Next Scene setup");
			}
            // Computed before CurLocation is updated, because afterwards the comparison would
            // always report no switch; an empty current location, as after Reset, also forces the
            // scene broadcast.
            bool bSceneSwitch = CheckSceneSwitchNeccessary(m_NextLocation.szLocationName) || string.IsNullOrEmpty(CurLocation);
            CDralaviaDebug.LogError("NotifyExternalLoadedScene: " + m_NextLocation.szLocationFile + " - " + m_NextLocation.szLocationName + " CurLocation: " + CurLocation  + " SceneSwitch: " + bSceneSwitch);
            // Keeps the loaded scene, looked up by file name, so later NextLocation and
            // HandleLocationChanged calls can compare against it.
            m_CurLoadedScene = SceneManager.GetSceneByName(m_NextLocation.szLocationFile);
            CurLocation = m_NextLocation.szLocationName;
            if(bSceneSwitch)
            {
                CDralaviaDebug.LogError("NOTIFY SCENE CHANGED");
                ProcessOnSceneChanged();
            }
            ProcessOnLocationChanged(CurLocation);
		}
		
        /// <summary>
        /// Once enabled, this waits for a scene started by HandleLocationChanged: while
        /// m_bTriggerLoaded is set, each update checks whether the scene reports loaded, then
        /// broadcasts the scene and location change once and clears the flag. The wait is needed
        /// because an additive LoadScene completes only in a later frame.
        /// </summary>
        protected override void OnUpdateManager(float aTimeElapsed)
        {
            base.OnUpdateManager(aTimeElapsed);
	
			// in editor stop working, otherwise call aliens will return
			if(sm_bEditorUpdateEnabled==false) return;

			// handle additional scene-load
			if(m_bTriggerLoaded==true && m_CurLoadedScene.isLoaded==true) {
			{
				ProcessOnSceneChanged();
				ProcessOnLocationChanged(CurLocation);
				m_bTriggerLoaded= false;
			}
			}
        }

        /// <summary>
        /// With a game manager, a location on another scene file is stored as pending and the game
        /// state switches to GAME with the "GameStateScene" identifier. A location in the same file
        /// goes through NextLocation, which completes at once when that file is the loaded scene.
        /// Without a game manager, a playing scene that contains a CGameCreator switches directly
        /// through HandleLocationChanged; otherwise nothing happens.
        /// </summary>
        public void HandleLocationSwitch(string newLocation )
        {
			if(CGameManager.Instance!=null) {
                if( Instance.CheckSceneSwitchNeccessary(newLocation))
                    {
                        // needs external load, first update existing next-location-data
                        Instance.NextLocation = newLocation;

                        CSceneLogicParams InitSceneLogicParams = new CSceneLogicParams();
                        InitSceneLogicParams.m_Identifier = "GameStateScene";
			
                        CGameManager.Instance.SwitchGameState(EGameState.GAME, InitSceneLogicParams);
                    }
                    else
                    {
                        // we can directly change the location, dont store for external load
                        Instance.NextLocation= newLocation;
                    }

			}
			else if(Object.FindObjectOfType<MelveLio.CGameCreator>()!=null && Application.isPlaying) {
				// no scene-switch if already in scene which has CGameCreator
				// usefull for debugging only
				HandleLocationChanged(newLocation);
			}
		}

        private void HandleLocationChanged(string newLocation)
        {
			if(sm_bEditorUpdateEnabled==false) return;

			if(Application.isPlaying==false && Instance==null)
				return;

			// If the file differs from the loaded scene but is empty, the old scene is still
			// unloaded, yet nothing new is loaded and CurLocation stays unchanged.
			string locationScenefile = Instance.GetLocationSceneFile(newLocation);

			if (m_CurLoadedScene.name != locationScenefile)
            {
				// scene needs change
				if(m_CurLoadedScene.isLoaded)
				{
					// unload old scene
                    SceneManager.UnloadScene(m_CurLoadedScene.name);
					m_CurLoadedScene = new Scene();
				}
				
                if (string.IsNullOrEmpty(locationScenefile) == false)
                {
                    SceneManager.LoadScene(locationScenefile, LoadSceneMode.Additive);
                    // The announcement is deferred: m_bTriggerLoaded makes OnUpdateManager
                    // broadcast once the new scene reports loaded.
                    m_CurLoadedScene = SceneManager.GetSceneByName(locationScenefile);
                    CurLocation = newLocation;
                    m_bTriggerLoaded = true;
                }
            }
            else
            {
                // scene already loaded, change inner location
                if (CurLocation != newLocation)
                {
                    CurLocation = newLocation;
                    ProcessOnLocationChanged(newLocation);
                    m_bTriggerLoaded = false;
                }
            }
            return;
        }
    }
}
