/*
 * Sets up a reduced GUI test environment. CTestLogic is a GUI logic bound to the prefab tester
 * scene. CGuiTester, on its first Awake only, hides an optional initial object, registers the
 * input, audio, GUI and logic managers, applies default volumes and a fixed landscape-left screen,
 * then adds CTestLogic to the logic manager.
 */
using UnityEngine;
using LanviVia;

public class CTestLogic : CLogicGui
{
  public CTestLogic() : base()
  {
    GuiScene = "Scn_PrefabTester";
  }
  
  public override void OnStart()
  {
    base.OnStart();
  }
}

[AddComponentMenu("Helper/GuiTester")]
public class CGuiTester : MonoBehaviour
{
  /// <summary>
  /// Static, so the setup runs once per process even if several tester components wake or the scene
  /// is loaded again.
  /// </summary>
  private static bool bAwaked = false;
  public GameObject m_InitialGameObject = null;

  // Use this for initialization
  public void Awake()
  {
    if(!bAwaked)
    {
      if(m_InitialGameObject != null)
      {
        m_InitialGameObject.SetActiveRecursively(false);
      }

      // Init some global defaults.
      CGuiButton.SfxPressDefault = "sfx_me_button_fwrd";

      CDralaviaMasterManager.Instance.AddManager<CInputManager>("InputManager");
      CDralaviaMasterManager.Instance.AddManager<CAudioManager>("AudioManager");
      CDralaviaMasterManager.Instance.AddManager<CGuiManager>("GuiManager");
      CDralaviaMasterManager.Instance.AddManager<CLogicManager>("LogicManager");



      // Set the default values.
      CAudioManager.Instance.SetCategoryVolume(AudioCategory.Music,  CBTConstants.DEFAULT_MUSIC_VOLUME);
      CAudioManager.Instance.SetCategoryVolume(AudioCategory.SoundEffects, CBTConstants.DEFAULT_SFX_VOLUME);
      CAudioManager.Instance.SetCategoryVolume(AudioCategory.Speech, CBTConstants.DEFAULT_SPEECH_VOLUME);
      
      Application.targetFrameRate = 30;
      Screen.orientation = ScreenOrientation.LandscapeLeft;
      Screen.autorotateToLandscapeLeft = true;
      Screen.autorotateToLandscapeRight = false;
      Screen.autorotateToPortrait = false;
      Screen.autorotateToPortraitUpsideDown = false;

      CLogicManager.Instance.AddLogic<CTestLogic>();

      bAwaked = true;
    }
  }
}
