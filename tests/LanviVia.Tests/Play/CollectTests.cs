using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// Quest 200 of Scenes/Play: an item control task shows the decoys, then a collect task over
	/// the set "Can" + "Bolt" (sub-dialog 310 when complete); in the sub location Werkstatt it
	/// plays the location sound snd_werk and the location dialog 320.
	/// </summary>
	public class CollectTests
	{
		static readonly Vector3 Can = new Vector3(200, 100, 5), Bolt = new Vector3(-200, 100, 5), Door = new Vector3(-200, -100, 5);

		static string Counter { get { return GameObject.Find("CounterBar_00").GetComponent<CGuiTextComponent>().Text; } }

		[Fact]
		public void TappedObjectsCountUpAndTheSubDialogAndFinishSoundEndTheTask()
		{
			using (PlayWorld play = new PlayWorld(null, _w =>
			{
				_w.WriteResource("Sounds/AudioRandomContainer/WimmelFeedbackFinish_JPB.prefab", "{\"components\":[{\"type\":\"CRandomAudio\",\"m_SoundPrefabNames\":[\"fin_all\"]}]}");
				_w.WriteSound("fin_all", AudioCategory.SoundEffects, 1f);
			}))
			{
				play.Continue(200);
				Assert.IsType<CQuestTaskCollect>(PlayWorld.Quests.CurrentTask);
				Assert.True(PlayWorld.Enabled("Btn_Exit"));
				Assert.True(CTriggerManager.Instance.Enabled);
				Assert.Equal("00/02", Counter);

				play.Tap(Can);
				play.World.Frames(1);
				Assert.Equal("01/02", Counter);
				Assert.Null(GameObject.Find("Can"));
				Assert.Equal(1, play.Played("sfx_sc_object_find"));
				Assert.Equal(0, play.Played("sfx_sc_object_find_all"));

				play.Tap(Bolt);
				Assert.Equal(1, play.Played("sfx_sc_object_find_all"));
				Assert.True(CDialogController.IsDialogRunning());
				Assert.False(PlayWorld.Enabled("Btn_Exit"));

				play.TapDialogOn();
				play.World.RunUntil(() => CAudioManager.Instance.IsPlaying("fin_all"));
				play.Seconds(0.6f);
				Assert.Equal(200, play.QuestUid);
				play.World.RunUntil(() => play.QuestUid == 290);
			}
		}

		/// <summary>
		/// The help button waits its reload time (60 s for up to ten objects), then marks an object
		/// of the location and goes off; finding an object starts the wait again.
		/// </summary>
		[Fact]
		public void HelpComesAfterItsReloadAndPointsAtAnObjectLeft()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(200);
				play.Seconds(59f);
				Assert.False(PlayWorld.Enabled("Btn_HelpCollect"));
				Assert.True(GameObject.Find("HelpCollect_Disabled").GetComponent<CGuiImage>().Enabled);
				play.Seconds(1.1f);
				Assert.True(PlayWorld.Enabled("Btn_HelpCollect"));

				play.World.Click("Btn_HelpCollect");
				int helped = PlayWorld.Quests.HudActiveCollectUID;
				Assert.Contains(helped, new[] { 70, 72 });
				Assert.False(PlayWorld.Enabled("Btn_HelpCollect"));

				play.Tap(helped == 70 ? Can : Bolt);
				play.World.Frames(1);
				Assert.Equal(-1, PlayWorld.Quests.HudActiveCollectUID);
				Assert.Equal(helped == 70 ? 72 : 70, PlayWorld.Hud.HelpCollectUID);
				play.Seconds(59f);
				Assert.False(PlayWorld.Enabled("Btn_HelpCollect"));
			}
		}

		/// <summary>
		/// With the location dialog moved to Schrottplatz, it comes on the way back out of
		/// Werkstatt, where the location sound has played.
		/// </summary>
		[Fact]
		public void ALocationDialogComesAfterTheSoundOfAnotherLocation()
		{
			using (PlayWorld play = new PlayWorld(_s => _s.Replace("\"m_iDlgLocationUID\":3,\"m_iDlgLocationDlgUid\":320", "\"m_iDlgLocationUID\":2,\"m_iDlgLocationDlgUid\":310"),
				_w => _w.WriteSound("snd_werk", AudioCategory.SoundEffects, 0.5f)))
			{
				play.Continue(200);
				play.Tap(Door);
				Assert.True(CAudioManager.Instance.IsPlaying("snd_werk"));
				Assert.False(CDialogController.IsDialogRunning());
				play.World.Frames(2);
				play.World.Click("Btn_Back");
				Assert.Equal("Schrottplatz", CLocationManager.Instance.CurLocation);
				Assert.True(CDialogController.IsDialogRunning());
			}
		}

		/// <summary>
		/// The location sound and dialog of Werkstatt come on entering it, the HUD's back button
		/// leads out again; after the pause menu's exit the quest is played anew and they come again.
		/// </summary>
		[Fact]
		public void AReplayedCollectQuestPlaysItsLocationSoundAndDialogAgain()
		{
			using (PlayWorld play = new PlayWorld(null, _w => _w.WriteSound("snd_werk", AudioCategory.SoundEffects, 0.5f)))
			{
				for (int round = 1; round <= 2; round++)
				{
					play.Continue(200);
					Assert.False(PlayWorld.Enabled("Btn_Back"));
					play.Tap(Door);
					Assert.Equal("Werkstatt", CLocationManager.Instance.CurLocation);
					Assert.True(CAudioManager.Instance.IsPlaying("snd_werk"));
					Assert.True(CDialogController.IsDialogRunning());
					play.TapDialogOn();
					play.World.Frames(2);
					Assert.True(PlayWorld.Enabled("Btn_Back"));
					play.World.Click("Btn_Back");
					Assert.Equal("Schrottplatz", CLocationManager.Instance.CurLocation);

					play.World.Click("Btn_Exit");
					play.World.RunUntil(() => CGuiHUDPause.IsPaused && play.World.Button("Btn_ig_exit") != null);
					play.World.Click("Btn_ig_exit");
					play.World.Click("Btn_Yes");
					play.World.RunUntil(() => play.World.IsRunning("Scn_GuiMain"));
					Assert.False(CGuiHUDPause.IsPaused);
				}
			}
		}
	}
}
