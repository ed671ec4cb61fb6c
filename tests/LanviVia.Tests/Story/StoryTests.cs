using System;
using LanviVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static GameTests.Story.StoryWorld;

namespace GameTests.Story
{
	public class StoryTests
	{
		[Fact]
		public void ANewGameStartsTheFirstQuestInItsSceneAndChainsItsImmediateTasksInOneFrame()
		{
			using (StoryWorld story = new StoryWorld())
			{
				Game.StartGame(true);
				story.World.RunUntil(() => Quests.CurrentTask != null);

				Assert.True(Loaded("Scn_StoryYard") && Loaded("InsceneObjects"));
				Assert.Equal("Schrottplatz", Locations.CurLocation);
				Assert.Equal(100, Profile.GetCurQuestUID());
				// the location change reached the location data: only the yard's camera is on
				Assert.True(Data<CLocationBase>(2).m_LocationCamera.GameObject.activeSelf);
				Assert.False(Data<CLocationBase>(3).m_LocationCamera.GameObject.activeSelf);
				// HUD control, item control, character placer and audio update were done in the
				// quest's first frame; the trigger task waits
				Assert.Equal(106, TaskUid);
				Assert.False(Game.GetHudBasic().BackButtonSubAllowed);
				Assert.True(Data<CSceneItem>(401).GameObject.activeSelf);
				// a collect set is shown with its sub items
				Assert.True(Data<CSceneCollect>(410).GameObject.activeSelf && Data<CSceneTrigger>(411).GameObject.activeSelf);
				// shown with its trigger on, so it can be tapped
				Assert.True(Data<CSceneCollect>(410).GameObject.GetComponent<Collider2D>().enabled);
				CInsceneCharackterObject justus = Data<CInsceneCharackterObject>(501);
				Assert.True(justus.GameObject.activeSelf);
				Assert.Equal(new Vector3(3, 4, 0), justus.GameObject.transform.position);
				CSceneTrigger lever = Data<CSceneTrigger>(402);
				Assert.Same(Quests.CurrentTask, lever.LinkedQuestTask);
				Assert.Contains(lever, CTriggerManager.Instance.TriggerList);

				// with no collect task the quest controller keeps the collect highlight off
				CInsceneEffect highlight = Data<CInsceneEffect>(1232);
				highlight.SystemEnabled = highlight.Enabled = true;
				Assert.True(highlight.Object.m_EffectVis.activeSelf);
				story.World.Frames(30);
				Assert.False(highlight.Object.m_EffectVis.activeSelf);
				Assert.Equal(106, TaskUid);
				story.Tap(402);
				story.World.RunUntil(() => TaskUid == 107, 10);
				Assert.False(lever.IsEnabled);
			}
		}

		[Fact]
		public void TheEffectTaskShowsItsEffectAndWaitsForItsFadeAndSweep()
		{
			using (StoryWorld story = new StoryWorld())
			{
				story.Start(true);
				story.Tap(402);
				story.World.RunUntil(() => TaskUid == 107);

				CInsceneEffectController night = Data<CInsceneEffect>(601).Object;
				Transform bat = night.m_OverScreenMover.m_MovingObject.transform;
				Assert.True(night.m_EffectVis.activeSelf);
				Assert.True(night.m_PartikelSystem.isPlaying);
				Assert.True(night.m_ScreenFader.IsFading());
				Assert.True(Mathf.Abs(bat.position.x) < 700f);
				int frames = 0;
				story.World.RunUntil(() => { frames++; return TaskUid != 107; });
				// the sweep of one second outlasts the half-second fades
				Assert.InRange(frames, 29, 33);
				Assert.Equal(50000f, bat.position.x);

				// switch location to the sub location in the same scene file: at once, no loading
				Assert.Equal("Schuppen", Locations.CurLocation);
				Assert.True(Game.IsSceneReady);
				Assert.True(Data<CLocationBase>(3).m_LocationCamera.GameObject.activeSelf);
				// the last task switches the effect off and waits for the light to come back
				Assert.Equal(109, TaskUid);
				Assert.False(night.m_EffectVis.activeSelf);
				Assert.False(night.m_PartikelSystem.isPlaying);
				// the night was full (0.775) and now lightens again
				Assert.InRange(CPostEffectNight.Strength, 0.7f, 0.77f);
				story.World.RunUntil(() => Quests.CurrentQuest == null);
				Assert.Equal(0f, CPostEffectNight.Strength);

				// the flashlight follows the finger from the location camera's near plane, 30 units deep
				InputDevice.Touches.Add(new Touch { position = new Vector2(812, 484), phase = TouchPhase.Stationary });
				story.World.Frames(1);
				Assert.True((new Vector3(5300, 107, 20.3f) - GameObject.Find("Flashlight").transform.position).magnitude < 0.01f);
			}
		}

		[Fact]
		public void TheAutosaveStoresTheNextQuestAndALaterContinueStartsThere()
		{
			using (StoryWorld story = new StoryWorld())
			{
				story.Start(true);
				story.Tap(402);
				story.World.RunUntil(() => Game.IsSaving());
				// the next quest saves: its finisher must be the last quest, one save at a time
				Assert.Throws<InvalidOperationException>(() => Game.NotifyFinishedQuest(Data<CQuestData>(200)));
				Assert.Throws<InvalidOperationException>(() => Game.NotifyFinishedQuest(Quests.LastQuest));
				CGuiHUDAutosave autosave = CLogicManager.Instance.GetLogic<CGuiHUDAutosave>();
				story.World.RunUntil(() => autosave.GetVisible());
				Assert.False(Game.GetHudBasic().MenuRoot.Enabled);

				// saved, then the next quest's location is loaded and the quest starts there
				story.World.RunUntil(() => TaskUid == 201);
				Assert.False(autosave.GetVisible());
				Assert.Equal("Marktplatz", Locations.CurLocation);
				Assert.True(Loaded("Scn_StoryMarket") && !Loaded("Scn_StoryYard"));

				story.Restart();
				Assert.Equal(200, Profile.GetCurQuestUID());
				story.Start(false);
				Assert.Equal("Marktplatz", Locations.CurLocation);
				Assert.Equal(200, Quests.CurrentQuest.uid);
			}
		}

		[Fact]
		public void AContinueWithoutAStoredQuestStartsTheFirstAndAnUnknownQuestIsRefused()
		{
			using (StoryWorld story = new StoryWorld())
			{
				Profile.SetCurQuestUID(999);
				Assert.Equal("Invalid Quest", Assert.Throws<Exception>(() => Game.StartGame(false)).Message);
				Profile.SetCurQuestUID(-1);
				story.Start(false);
				Assert.Equal(100, Quests.CurrentQuest.uid);
				Assert.Equal("Schrottplatz", Locations.CurLocation);
			}
		}

		[Fact]
		public void TheLastQuestEndsInTheCreditsWithTheOtherGamesPanel()
		{
			using (StoryWorld story = new StoryWorld())
			{
				Profile.SetCurQuestUID(200);
				story.Start(false);
				Assert.Equal("Marktplatz", Locations.CurLocation);
				story.World.RunUntil(() => Game.IsSaving());
				// the next quest is in this location: no loading, it starts one frame after the save
				// and the HUD menu comes back
				story.World.RunUntil(() => !Game.IsSaving());
				Assert.Equal(300, Quests.CurrentQuest.uid);
				Assert.True(Game.IsSceneReady);
				Assert.True(Game.GetHudBasic().MenuRoot.Enabled);

				story.World.RunUntil(() => story.World.IsRunning("Scn_GuiCredits"));
				Assert.NotNull(story.World.Button("BtnCloseOtherGames"));
				Assert.Null(Quests.LastQuest);
				Assert.Equal("", Locations.CurLocation);
			}
		}

		[Fact]
		public void BackToTheMenuResetsTheStorySoANewGamePlaysItFromItsStart()
		{
			using (StoryWorld story = new StoryWorld())
			{
				story.Start(true);
				story.Tap(402);
				story.World.RunUntil(() => TaskUid == 107);

				Game.BackToMenu(false);
				story.World.RunUntil(() => story.World.IsRunning("Scn_GuiMain"));
				Assert.Null(Quests.CurrentQuest);
				Assert.Null(Quests.LastQuest);
				Assert.Equal("", Locations.CurLocation);
				Assert.False(Game.IsSceneReady);
				Assert.False(Loaded("Scn_StoryYard"));
				Assert.Null(Data<CSceneItem>(401).GameObject);

				story.Start(true);
				story.World.Frames(1);
				Assert.Equal(106, TaskUid);
				Assert.True(Data<CSceneTrigger>(402).IsEnabled);
			}
		}
	}
}
