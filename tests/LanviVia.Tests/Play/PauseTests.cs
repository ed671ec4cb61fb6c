using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class PauseTests
	{
		static void OpenPause(PlayWorld _Play, string _Button)
		{
			_Play.World.Click(_Button);
			_Play.World.RunUntil(() => CGuiHUDPause.IsPaused && CLogicManager.Instance.GetLogic<CGuiHUDPause>().IsReady());
		}

		/// <summary>
		/// The HUD's pause button in a collect quest: while paused a tap finds nothing; continue
		/// closes it; exit asks first, no keeps the pause, yes goes to the main menu.
		/// </summary>
		[Fact]
		public void PauseContinuesOrExitsToTheMenuAfterYes()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(200);
				OpenPause(play, "Btn_Exit");
				play.Tap(new Vector3(200, 100, 5));
				Assert.True(CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneCollect>(70).Enabled);
				play.World.Click("Btn_ig_continue");
				play.World.Frames(2);
				Assert.False(CGuiHUDPause.IsPaused);
				Assert.Null(CLogicManager.Instance.GetLogic<CGuiHUDPause>());

				OpenPause(play, "Btn_Exit");
				play.World.Click("Btn_ig_exit");
				Assert.False(PlayWorld.Enabled("Btn_ig_continue"));
				play.World.Click("Btn_No");
				Assert.True(PlayWorld.Enabled("Btn_ig_continue"));
				Assert.True(CGuiHUDPause.IsPaused);
				play.World.Click("Btn_ig_exit");
				play.World.Click("Btn_Yes");
				play.World.RunUntil(() => play.World.IsRunning("Scn_GuiMain"));
				Assert.False(CGuiHUDPause.IsPaused);
				Assert.Null(PlayWorld.Quests.CurrentQuest);
			}
		}

		/// <summary>
		/// The minigame of quest 500 paused: restart, then yes, starts it over.
		/// </summary>
		[Fact]
		public void RestartAfterYesStartsTheMinigameOver()
		{
			using (PlayWorld play = new PlayWorld(null, _w => _w.WriteResource("prefabs/mg03.prefab", TaskTests.OneBall)))
			{
				CHudMinigame_ObjectPlace hud = null;
				CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().SetCurQuestUID(500);
				CGameManager.Instance.StartGame(false);
				play.World.RunUntil(() => (hud = CLogicManager.Instance.GetLogic<CHudMinigame_ObjectPlace>()) != null
					&& hud.CurState == CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY_TITLETAKE && play.World.Button("Btn_FForward") != null);
				play.World.Click("Btn_FForward");
				play.World.RunUntil(() => hud.CurState == CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY);
				play.World.Click("Btn_Item");

				// the device pauses the app (this minigame's pause button is off while it has timed help)
				EngineHost.Pause(true);
				EngineHost.Pause(false);
				play.World.RunUntil(() => CGuiHUDPause.IsPaused && CLogicManager.Instance.GetLogic<CGuiHUDPause>().IsReady());
				play.World.Click("Btn_mg_restart");
				play.World.Click("Btn_Yes");
				play.World.Frames(2);
				Assert.False(CGuiHUDPause.IsPaused);
				Assert.Null(hud.Item);
				Assert.Equal(CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY_TITLETAKE, hud.CurState);
			}
		}
	}
}
