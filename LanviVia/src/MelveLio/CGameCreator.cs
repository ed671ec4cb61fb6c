/*
 * Runs the location scenes for editing and testing; ExecuteInEditMode makes its methods run
 * outside play mode too. Awake always clears all managers. In play mode it then registers the
 * location, audio and trigger managers, sets German text and additively loads extra scenes; in
 * edit mode it removes those managers. Start rebuilds handler data and starts each handler, and
 * Update handles clicks on triggers plus mouse-driven camera scroll and zoom.
 */
using UnityEngine;
using System.Collections.Generic;
using LanviVia;
using System.Runtime.CompilerServices;
using UnityEngine.SceneManagement;


namespace MelveLio
{
  [ExecuteInEditMode]
  public class CGameCreator : MonoBehaviour
  {
    public bool bDisableCamMove = false;

    private List<string> m_LoadAdditionalScenes = new List<string>();

    // Use this for initialization
    private void Start()
    {
      CDralaviaDebug.LogError("START GAME CREATOR (In PlayMode: " + Application.isPlaying + ")");

      CBaseDataHandler.RebuildData();
      CBaseDataHandler[] objects = FindObjectsOfType<CBaseDataHandler>();
      foreach(CBaseDataHandler handler in objects)
      {
        handler.OnStart();
      }
    }
    
    private void Awake()
    {
      m_LoadAdditionalScenes.Clear();
      m_LoadAdditionalScenes.Add("InsceneObjects");

      CDralaviaMasterManager.Instance.DestroyAllManagers();
      if(Application.isPlaying)
      {
        // Set to true here, the reverse of CBTGameInit.StartGame, before the location manager is
        // registered.
        CLocationManager.sm_bEditorUpdateEnabled = true;

        CDralaviaMasterManager.Instance.AddManager<CLocationManager>("LocationManager");
        CDralaviaMasterManager.Instance.AddManager<CAudioManager>("AudioManager");
        CDralaviaMasterManager.Instance.AddManager<CTriggerManager>("TriggerManager");

        CSingleton<CDralaviaLocaManager>.GetInstance().Language = "ger";

        // Loads are asynchronous and additive, so the scenes arrive in later frames alongside the
        // current one.
        foreach(string levelName in m_LoadAdditionalScenes)
        {
          //load Level into Editor
          SceneManager.LoadSceneAsync(levelName, LoadSceneMode.Additive);
        }
      }
      else
      {
        CDralaviaMasterManager.Instance.RemoveManager("LocationManager");
        CDralaviaMasterManager.Instance.RemoveManager("AudioManager");
        CDralaviaMasterManager.Instance.RemoveManager("TriggerManager");
      }
    }
    
    private void Update()
    {
      CSceneTrigger trigger = null;

      if(CTriggerManager.Instance != null && Input.GetMouseButtonDown(0))
        trigger = CTriggerManager.Instance.GetCurrentTrigger(Input.mousePosition);

      if(trigger != null)
      {
        CDralaviaDebug.LogError("Klicked Object: " + trigger.uid);
        trigger.NotifySystemHitGameCreator();

        if(CAudioManager.Instance != null)
          CAudioManager.Instance.Play("sfx_sc_object_find",PlayType.Once);
      }

      CScrollZoomCameraOrtho cam = null;
      if(CLocationManager.Instance != null)
      {
        cam = CLocationManager.Instance.GetCurLocationCam();
      }
      if(cam != null && ! CDialogController.IsDialogRunning() && ! bDisableCamMove)
      {
        Vector2 tmp = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        // Maps the mouse position to -1..1. On an 800 pixel wide screen, x = 600 gives -1 + 2 *
        // 600 / 800 = 0.5. The y value is negated before it is passed on.
        tmp.x = -1.0f + 2.0f * tmp.x / Screen.width;
        tmp.y = -1.0f + 2.0f * tmp.y / Screen.height;

        cam.SetScrollFactor(new Vector2(tmp.x, -tmp.y));

        float wheelAxis = Input.GetAxis("Mouse ScrollWheel");
        if(wheelAxis != 0.0f)
        {
          // The wheel axis is negated, so a positive scroll lowers the target zoom factor.
          cam.IncreaseDstZoomFactor(-wheelAxis);
        }
      }
    }
  }
}
