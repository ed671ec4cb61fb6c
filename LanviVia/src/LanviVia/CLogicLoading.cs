/*
 * Keeps a loading screen alive across scene loads. Two seconds after Start it switches the game
 * manager into the create state that matches the static startingState, passing the static _params.
 * DestroyAllLoadingStates tears it all down: objects tagged LOADINGSTATE, the loading cursor and
 * the LoadingScene scene.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace LanviVia
{
	[dralaviaCreateWrapper]
	public class CLogicLoading : MonoBehaviour
	{
	  /// <summary>
	  /// Stays 99 until Start sets it to 2. Update counts it down and pins it at 0 once it passes
	  /// zero, so the state switch happens only once.
	  /// </summary>
	  private float fReloadDelay = 99f;
	  public static EGameState startingState = EGameState.MENU;
	  public static CLogicParams _params = new CLogicParams();
	  private static int countInstances;

	  public CLogicLoading()
	  {
		++CLogicLoading.countInstances;
	  }

	  public void Start()
	  {
		CLogicManager logicManager = CDralaviaMasterManager.Instance.Get<CLogicManager>();
		if (logicManager != null)
		{
		  CGuiCursor cursor = logicManager.GetLogic<CGuiCursor>();
		  if (cursor != null)
			cursor.SetLoadingVisible(true);
		}
		UnityEngine.Object.DontDestroyOnLoad(this.transform.gameObject);
		this.fReloadDelay = 2f;
	  }

	  public void Update()
	  {
		if ((double) this.fReloadDelay <= 0.0)
		  return;
		this.fReloadDelay -= Time.deltaTime;
		if ((double) this.fReloadDelay > 0.0)
		  return;
		this.fReloadDelay = 0.0f;
		CDralaviaDebug.LogError("Process STATE: " + (object) CLogicLoading.startingState);
		// Only MENU, GAME and MINIGAME lead to a switch; any other state, or a missing game
		// manager, leaves the loading screen in place.
		switch (CLogicLoading.startingState)
		{
		  case EGameState.MENU:
			if (CGameManager.Instance == null)
			  break;
			CGameManager.Instance.SwitchGameState(EGameState.CREATEMENU, CLogicLoading._params);
			break;
		  case EGameState.GAME:
			if (CGameManager.Instance == null)
			  break;
			CGameManager.Instance.SwitchGameState(EGameState.CREATEGAME, CLogicLoading._params);
			break;
		  case EGameState.MINIGAME:
			if (CGameManager.Instance == null)
			  break;
			CGameManager.Instance.SwitchGameState(EGameState.CREATEMINIGAME, CLogicLoading._params);
			break;
		}
	  }

	  public static void DestroyAllLoadingStates()
	  {
		// The constructor raises the instance counter, and if no instance has been created since
		// the last teardown nothing is done.
		if (CLogicLoading.countInstances <= 0)
		  return;
		GameObject[] objArray = GameObject.FindGameObjectsWithTag("LOADINGSTATE");
		for (int index = 0; index < objArray.Length; ++index)
		  UnityEngine.Object.Destroy(objArray[index]);
		CLogicManager logicManager = CDralaviaMasterManager.Instance.Get<CLogicManager>();
		if (logicManager != null)
		{
		  CGuiCursor cursor = logicManager.GetLogic<CGuiCursor>();
		  if (cursor != null)
			cursor.SetLoadingVisible(false);
		}
		CLogicLoading.countInstances = 0;
		SceneManager.UnloadScene("LoadingScene");
	  }
	}
}
