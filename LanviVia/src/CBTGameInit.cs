/*
 * Bootstraps the game. Awake sets global defaults: the Amazon flag, the default button sound,
 * extra localisation XML paths and German GUI text. Update then polls the serialized data handlers
 * each frame until all of them report loaded. At that point the handlers and any dialog and quest
 * controllers are kept across scene loads, and StartGame runs once: it rebuilds handler data,
 * registers the managers in a fixed order, applies audio, frame rate and landscape settings, and
 * opens the start menu. GetLanguageCode separately maps the device locale to English, French or
 * German.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using LanviVia;
using System.Runtime.CompilerServices;
using System.Linq;


public class CBTGameInit : MonoBehaviour
{
   
    [SerializeField] private List<CBaseDataHandler> m_InitialHandlers = new List<CBaseDataHandler>();
    private bool m_bTriggerStart = true;
    [SerializeField]
    public int m_BundleVersionCode = 1;
    public string m_BundleVersionString = "1.1";
    /// <summary>
    /// Static, so it is shared by all code; Awake only ever sets it to true, never back to false.
    /// </summary>
    public static bool smAmazonVersion;
    [SerializeField]
    public bool m_bIsAmazonFreeTime;

	public void Awake()
    {
        if(m_bIsAmazonFreeTime==true)
        {
            smAmazonVersion = true;
        }

        Debug.Log( "### AWAKE of CBTGameInit" );
        Application.runInBackground = false;

        // Init some global defaults.
        CGuiButton.SfxPressDefault = "sfx_me_button_fwrd";
        CDralaviaLocaXmlIO.AddAdditionalXmlPath("Assets/Resources/Xml/loc_general.xml");
        CDralaviaLocaXmlIO.AddAdditionalXmlPath("Assets/Resources/Xml/credits.xml");

        // set the gui texts to german.
        CSingleton<CDralaviaLocaManager>.GetInstance().Language = "ger";
    }
// Update is called once per frame
    public void Update()
    {
        // m_bTriggerStart is cleared right after StartGame, so the polling stops after the first
        // frame in which every handler is loaded.
        if(m_bTriggerStart == true)
        {
            int numLoaded = 0;
            foreach(CBaseDataHandler handler in m_InitialHandlers)
            {
                if(handler.IsLoaded == true)
                    ++numLoaded;
            }

            // Both checks are needed. With an empty handler list numLoaded stays 0, so the start
            // is never triggered. With 3 handlers of which 2 are loaded, 2 != 3, so polling goes
            // on next frame.
            if(numLoaded != 0 && numLoaded == m_InitialHandlers.Count)
            {
                foreach(CBaseDataHandler handler in m_InitialHandlers)
                {
                    // The handlers are marked to survive scene loads before StartGame runs, so
                    // their data outlives the current scene.
                    DontDestroyOnLoad(handler);
                }

                if(CDialogController.Instance!=null)
                    DontDestroyOnLoad(CDialogController.Instance);
                if(CQuestController.Instance!=null)
                    DontDestroyOnLoad(CQuestController.Instance);

                StartGame();
                m_bTriggerStart = false;
            }
            
        }
    }


    public void StartGame()
    {
        Debug.LogError("### STARTGAME in CBTGameInit");

        // Data is rebuilt before OnStart is called on every handler found in the scene, so the
        // handlers start on rebuilt data.
        CBaseDataHandler.RebuildData();
        CBaseDataHandler[] objects = FindObjectsOfType<CBaseDataHandler>();
        foreach(CBaseDataHandler handler in objects)
        {
            handler.OnStart();
        }


        CDralaviaMasterManager.Instance.AddManager<CDralaviaLogFileManager>("LogFileManager");
        CDralaviaMasterManager.Instance.AddManager<CInputManager>("InputManager");
        CDralaviaMasterManager.Instance.AddManager<CAudioManager>("AudioManager");
        CDralaviaMasterManager.Instance.AddManager<CGuiManager>("GuiManager");
        CDralaviaMasterManager.Instance.AddManager<CLogicManager>("LogicManager");
        CDralaviaMasterManager.Instance.AddManager<CSoundManager>("SoundManager");
        CDralaviaMasterManager.Instance.AddManager<CPersistenceManager>("PersistenceManager");

        // The editor-update flag is cleared before the location manager is registered;
        // CGameCreator sets it to true instead.
        CLocationManager.sm_bEditorUpdateEnabled = false;
        CDralaviaMasterManager.Instance.AddManager<CLocationManager>("LocationManager");
        CDralaviaMasterManager.Instance.AddManager<CTriggerManager>("TriggerManager");
        CDralaviaMasterManager.Instance.AddManager<CGameManager>("GameManager");



        // Set the default values.
        CAudioManager.Instance.SetCategoryVolume(AudioCategory.Music, CBTConstants.DEFAULT_MUSIC_VOLUME);
        CAudioManager.Instance.SetCategoryVolume(AudioCategory.SoundEffects, CBTConstants.DEFAULT_SFX_VOLUME);
        CAudioManager.Instance.SetCategoryVolume(AudioCategory.Speech, CBTConstants.DEFAULT_SPEECH_VOLUME);
        
        Application.targetFrameRate = 30;
        // Auto-rotation is allowed only between the two landscape orientations.
        Screen.orientation = ScreenOrientation.AutoRotation;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;

        CGameManager.Instance.InitialStartMenu();
    }

    public static SystemLanguage GetLanguageCode()
    {
        // Starts as Unknown. On a device it stays Unknown if parsing throws, and the switch below
        // then turns it into German.
        SystemLanguage lang = SystemLanguage.Unknown;
        if(!CDralaviaAppInfo.IsInEditor())
        {
            AndroidJavaClass javaClass = new AndroidJavaClass("java/util/Locale");

            AndroidJavaObject defaultLocal = javaClass.CallStatic<AndroidJavaObject>("getDefault");
            AndroidJavaObject US = javaClass.GetStatic<AndroidJavaObject>("US");

            // Asks Java's default Locale for its language name written in US English, such as
            // "French", which matches the SystemLanguage member names that Enum.Parse needs.
            string displayLanguage = defaultLocal.Call<string>("getDisplayLanguage", US);

            try
            {
                lang = (SystemLanguage) SystemLanguage.Parse(typeof(SystemLanguage), displayLanguage);
            }
            catch(Exception ex)
            {
                CDralaviaDebug.LogError(ex.Message);
            }
        }
        else
        {
            lang = SystemLanguage.German;
        }

        // Only English, French and German pass through. Any other language, such as Spanish, and
        // Unknown become German. In the editor the result is always German.
        switch(lang)
        {
            case SystemLanguage.English:
            case SystemLanguage.French:
            case SystemLanguage.German:
                break;
            default:
                lang = SystemLanguage.German;
                break;
        }

        return lang;
    }

	// Use this for initialization
	public void Start()
    {
        CDralaviaDebug.Log("Debug Console enabled.");
	}

}
