/*
 * Covers two task kinds: the map trigger task and the minigame task. Quest 400 opens the map and
 * travels to another scene file. Quest 160 has a dialog task and a map trigger that end at once.
 * Quest 500 is a minigame played to its win. The minigame test and PauseTests write OneBall as the
 * mg03 prefab before the boot. They then start quest 500 directly and wait for the minigame HUD,
 * not through PlayWorld.Continue.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// The map trigger task (quest 400: travel to Marktplatz, another scene file) and the
	/// minigame task (quest 500: minigame 3 with a prefab of one ball and its slot).
	/// </summary>
	public class TaskTests
	{
		/// <summary>
		/// One item button at x -200 and one slot at x 200, both of type BIG_BLUE__BALL. Clicking
		/// the item, then the slot, is enough to reach Btn_Next in the win test.
		/// </summary>
		public const string OneBall = "{\"name\":\"mg03\",\"children\":[" +
			"{\"name\":\"Btn_Item\",\"position\":[-200,0,0],\"components\":[{\"type\":\"CGuiButton\",\"m_vSize\":[100,100],\"m_EventIdentifier\":\"ITEM\"},{\"type\":\"LanviVia.CItem\",\"m_itemType\":\"BIG_BLUE__BALL\"}]," +
				"\"children\":[{\"name\":\"Select\",\"components\":[{\"type\":\"CGuiImage\"}]},{\"name\":\"Item_1\"}]}," +
			"{\"name\":\"Btn_Slot\",\"position\":[200,0,0],\"components\":[{\"type\":\"CGuiButton\",\"m_vSize\":[100,100],\"m_EventIdentifier\":\"SLOT\"},{\"type\":\"LanviVia.CSlot\",\"m_itemType\":\"BIG_BLUE__BALL\"}]," +
				"\"children\":[{\"name\":\"Item_Ball\",\"components\":[{\"type\":\"CGuiImage\"}]}]}]}";

		[Fact]
		public void TheMapOpensWithOnlyTheDestinationAndTravelsThere()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(400);
				// With the map open, scene triggers are off, only Marktplatz takes input, and the
				// map music was asked for once.
				Assert.True(CGameManager.Instance.GetHudMap().GetVisible());
				Assert.False(CTriggerManager.Instance.Enabled);
				Assert.True(PlayWorld.Enabled("Btn_Exit"));
				Assert.True(PlayWorld.Enabled("Marktplatz"));
				Assert.False(PlayWorld.Enabled("Schrottplatz"));
				Assert.Equal(1, play.Played("msc_ddfk_map"));

				play.World.Click("Marktplatz");
				Assert.Equal(1, play.Played("sfx_map_sc_switch"));
				// The location has not changed yet right after the click, so the test waits for
				// quest 490 and a ready scene.
				Assert.Equal("Schrottplatz", CLocationManager.Instance.CurLocation);
				play.World.RunUntil(() => play.QuestUid == 490 && CGameManager.Instance.IsSceneReady);
				Assert.Equal("Marktplatz", CLocationManager.Instance.CurLocation);
				Assert.False(CGameManager.Instance.GetHudMap().GetVisible());
				Assert.True(CTriggerManager.Instance.Enabled);
			}
		}

		/// <summary>
		/// Quest 160: a dialog task whose dialog is missing and a map trigger to a sub location
		/// (no map destination) both end at once, without dialog mode or the map.
		/// </summary>
		[Fact]
		public void AMissingDialogAndAMapTriggerToASubLocationEndAtOnce()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(160);
				// Task 163 is already current once Continue returns, so the tasks before it ended
				// within the startup frames.
				Assert.Equal(163, PlayWorld.Quests.CurrentTask.uid);
				// No MODE_DIALOG line in the log means the missing dialog never entered dialog
				// mode.
				Assert.False(play.World.Logged("MODE_DIALOG"));
				Assert.False(CGameManager.Instance.GetHudMap().GetVisible());
				Assert.Equal(0, play.Played("msc_ddfk_map"));
				Assert.Equal("Schrottplatz", CLocationManager.Instance.CurLocation);
			}
		}

		[Fact]
		public void AWonMinigameGoesOnWithTheNextQuestInItsLocation()
		{
			using (PlayWorld play = new PlayWorld(null, _w => _w.WriteResource("prefabs/mg03.prefab", OneBall)))
			{
				CHudMinigame_ObjectPlace hud = null;
				CDralaviaMasterManager.Instance.Get<CPersistenceManager>().GetCurProfile().SetCurQuestUID(500);
				CGameManager.Instance.StartGame(false);
				// The lambda stores the HUD in hud so the later waits can read its state.
				// Btn_FForward must exist too before it is clicked.
				play.World.RunUntil(() => (hud = CLogicManager.Instance.GetLogic<CHudMinigame_ObjectPlace>()) != null
					&& hud.CurState == CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY_TITLETAKE && play.World.Button("Btn_FForward") != null);
				play.World.Click("Btn_FForward");
				play.World.RunUntil(() => hud.CurState == CGuiHudMinigameBase.eMINIGAME_STATE.MG_PLAY);
				// Task 501 is the minigame task while the game is in play.
				Assert.Equal(501, PlayWorld.Quests.CurrentTask.uid);

				play.World.Click("Btn_Item");
				play.World.Click("Btn_Slot");
				play.World.RunUntil(() => play.World.Button("Btn_Next") != null && PlayWorld.Enabled("Btn_Next"));
				play.World.Click("Btn_Next");
				// After Btn_Next the game must reach quest 590 with a ready scene. Then the
				// minigame HUD is gone and the location is Schrottplatz again.
				play.World.RunUntil(() => play.QuestUid == 590 && CGameManager.Instance.IsSceneReady, 900);
				Assert.Equal("Schrottplatz", CLocationManager.Instance.CurLocation);
				Assert.Null(CLogicManager.Instance.GetLogic<CHudMinigame_ObjectPlace>());
			}
		}
	}
}
