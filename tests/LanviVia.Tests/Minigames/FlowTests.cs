/*
 * Drives the HUD flow shared by the minigames on the paper toss, through a MinigameWorld. The flow
 * covers instructions, countdown, play, the win and loss popups, help after losses, timed
 * encouragement, pause and prefab lookup. Each test advances simulated time with Seconds or
 * Frames, acts through clicks, taps, drags or key presses, and asserts the HUD state that follows.
 * Play throws three times, hitting or missing, and then waits for the end state it is given.
 */
using System;
using System.IO;
using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// The flow every minigame HUD shares, played on the paper toss (id 13), which wins with
	/// three hits and loses with three misses.
	/// </summary>
	public class FlowTests
	{
		static void Play(MinigameWorld _Mg, bool _bWin, State _End)
		{
			for (int i = 0; i < 3; i++)
			{
				// A win throws with Beside(0f) and a loss with a fixed 87, three times either way,
				// as the class needs for each end.
				PaperTossTests.Throw(_Mg, _bWin ? PaperTossTests.Beside(0f) : () => 87f);
			}
			_Mg.RunUntilState(_End, 120);
		}

		[Fact]
		public void MenuButtonPlaysTheInstructionsThenFastForwardCountdownAndPlay()
		{
			// The instruction speech is written 10 s long, so the title take is still running when
			// it is checked at 2 s.
			using (MinigameWorld mg = new MinigameWorld(13, true, false, _W => _W.WriteSound("mgt13_erz", AudioCategory.Speech, 10f)))
			{
				Assert.IsType<CHudMinigame_PaperToss>(mg.Hud);
				Animation countdown = GameObject.Find("Countdown").GetComponent<Animation>();
				// With a 1 s countdown clip, the state is still countdown after 0.5 s and becomes
				// play after 1.1 s in all.
				countdown.clip = new AnimationClip { name = "count", length = 1f };
				mg.Seconds(2f);
				Assert.Equal(State.MG_PLAY_TITLETAKE, mg.State);
				mg.Click("Btn_FForward");
				Assert.Equal(State.MG_DELAY_INITIAL_TAKE, mg.State);
				mg.Seconds(1f);
				// A tap during the initial delay moves the game on to the countdown.
				mg.Tap(new Vector3(5, 5, 0));
				Assert.Equal(State.MG_COUNTDOWN, mg.State);
				mg.Seconds(0.5f);
				Assert.Equal(State.MG_COUNTDOWN, mg.State);
				mg.Seconds(0.6f);
				Assert.Equal(State.MG_PLAY, mg.State);
			}
		}

		[Fact]
		public void BackDuringTheInstructionsLeavesTheStartButtonToBeginTheRound()
		{
			using (MinigameWorld mg = new MinigameWorld(13, true, false, _W => _W.WriteSound("mgt13_erz", AudioCategory.Speech, 10f)))
			{
				mg.Seconds(1f);
				// Escape during the instructions returns to the intro, where the start button
				// waits.
				mg.World.PressKey(KeyCode.Escape);
				Assert.Equal(State.MG_INTRO, mg.State);
				mg.Click("Btn_Start");
				mg.RunUntilState(State.MG_PLAY, 10);
				// The log shows that the start button went through the countdown on its way to
				// play.
				Assert.True(mg.World.Logged("ChangeMinigameState to: MG_COUNTDOWN"));
			}
		}

		[Fact]
		public void WinShowsItsPopupAndNextGoesBackToTheMenu()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				Play(mg, true, State.MG_WIN);
				// Right after the win, the Next button is not yet shown; it appears with the popup
				// state.
				Assert.Null(mg.Shown("Btn_Next"));
				mg.RunUntilState(State.MG_WIN_POPUP, 70);
				mg.Click("Btn_Next");
				mg.RunUntil(() => mg.World.IsRunning("Scn_GuiMain"));
				Assert.Null(mg.Hud);
			}
		}

		[Fact]
		public void LossShowsItsPopupAndRestartPlaysAgain()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				Play(mg, false, State.MG_LOOSE);
				mg.RunUntilState(State.MG_LOOSE_POPUP, 70);
				// On a first loss no help is offered, but the way back to the game is.
				Assert.Null(mg.Shown("Btn_Help"));
				Assert.NotNull(mg.Shown("Btn_BackToGame"));
				mg.Click("Btn_Restart");
				// Restart returns to the title take, and StartPlay brings the round back to play.
				Assert.Equal(State.MG_PLAY_TITLETAKE, mg.State);
				mg.StartPlay();
				PaperTossTests.Throw(mg, PaperTossTests.Beside(0f));
				Assert.Equal(1u, UnityEngine.Object.FindObjectOfType<CGuiLampDisplay>().SuccessCount);
			}
		}

		[Fact]
		public void BackToMenuFromTheLossPopup()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				Play(mg, false, State.MG_LOOSE_POPUP);
				mg.Click("Btn_BackToGame");
				mg.RunUntil(() => mg.World.IsRunning("Scn_GuiMain"));
			}
		}

		[Fact]
		public void ThirdLossOffersHelpThatEasesTheGame()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				for (int loss = 1; loss <= 3; loss++)
				{
					Play(mg, false, State.MG_LOOSE_POPUP);
					// Half a second lets the popup buttons appear before checking whether help is
					// among them.
					mg.Seconds(0.5f);
					Assert.Equal(loss == 3, mg.Shown("Btn_Help") != null);
					if (loss < 3)
					{
						mg.Click("Btn_Restart");
						mg.StartPlay();
					}
				}
				mg.Click("Btn_Help");
				mg.StartPlay();
				// the paper toss's help lights the cheat lamps: one hit wins
				PaperTossTests.Throw(mg, PaperTossTests.Beside(0f));
				mg.RunUntilState(State.MG_WIN, 60);
			}
		}

		[Fact]
		public void EncouragementEveryFifteenSeconds()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				Func<int> spoken = () => mg.World.Log.FindAll(l => l.Contains("prefab with name: mg_all_")).Count;
				// At 14.5 s nothing has been said, at 15.5 s one line has, and at 30.5 s two: one
				// every 15 s.
				mg.Seconds(14.5f);
				Assert.Equal(0, spoken());
				mg.Seconds(1f);
				Assert.Equal(1, spoken());
				mg.Seconds(15f);
				Assert.Equal(2, spoken());
			}
		}

		[Fact]
		public void PauseButtonOpensTheMinigamePauseMenu()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				mg.Click("Btn_pause");
				mg.RunUntil(() => mg.World.IsRunning("Scn_HudPause"));
				Assert.NotNull(mg.Shown("Btn_mg_continue"));
				Assert.Null(mg.Shown("Btn_ig_continue"));
				// the game stands still under the pause menu: a swipe throws nothing
				CThrowEntityPaperToss ball = UnityEngine.Object.FindObjectOfType<CThrowEntityPaperToss>();
				Vector3 at = GameObject.Find("cam_mg").GetComponent<Camera>().WorldToScreenPoint(ball.transform.position);
				// The swipe runs upwards from the ball's screen point while the pause menu is
				// open.
				mg.Drag(at, at + new Vector3(0, 200, 0));
				mg.Seconds(2f);
				Assert.Equal(CThrowEntityPaperToss.eSTATE.STATE_WAIT, ball.CurState);
				mg.Click("Btn_mg_continue");
				mg.RunUntil(() => mg.World.Gui("Scn_HudPause") == null);
				Assert.Equal(State.MG_PLAY, mg.State);
			}
		}

		[Fact]
		public void ApplicationPauseOpensThePauseMenuOnceAndAgainAfterContinueOrRestart()
		{
			using (MinigameWorld mg = new MinigameWorld(13))
			{
				// Pausing and resuming the application opens the pause screen; the five extra
				// frames check that only one copy of it appears.
				EngineHost.Pause(true);
				EngineHost.Pause(false);
				mg.RunUntil(() => mg.World.IsRunning("Scn_HudPause"));
				mg.Frames(5);
				Assert.Single(UnityEngine.Object.FindObjectsOfType<CGuiScreen>(), s => s.name == "Scn_HudPause");
				mg.Click("Btn_mg_continue");
				mg.RunUntil(() => mg.World.Gui("Scn_HudPause") == null);
				EngineHost.Pause(true);
				mg.RunUntil(() => mg.World.IsRunning("Scn_HudPause"));
				mg.Click("Btn_mg_restart");
				// Restart from the pause menu asks for confirmation before the pause screen goes
				// away.
				mg.Click("Btn_Yes");
				mg.RunUntil(() => mg.World.Gui("Scn_HudPause") == null);
				// After a restart, pausing again still opens the menu.
				EngineHost.Pause(true);
				mg.RunUntil(() => mg.World.IsRunning("Scn_HudPause"));
			}
		}

		[Fact]
		public void AMinigamesPrefabIsFoundBesideTheSceneFolder()
		{
			// the run's scenes in a folder of its own, the prefabs only beside it, not in the program's Assets
			using (MinigameWorld mg = new MinigameWorld(8, true, false, _World =>
			{
				// The prefabs are moved out of the world's own Assets folder, and the scenes are
				// copied beside them. The HUD then has to find the minigame prefab next to the
				// scenes folder that is set below.
				string run = Path.Combine(_World.Root, "run");
				Directory.CreateDirectory(Path.Combine(run, "Assets", "Resources"));
				Directory.Move(Path.Combine(_World.Root, "Assets", "Resources", "prefabs"), Path.Combine(run, "Assets", "Resources", "prefabs"));
				Directory.CreateDirectory(Path.Combine(run, "Scenes"));
				foreach (string scene in Directory.GetFiles(_World.Scenes))
				{
					File.Copy(scene, Path.Combine(run, "Scenes", Path.GetFileName(scene)));
				}
				EngineHost.ScenesFolder = Path.Combine(run, "Scenes");
			}))
			{
				Assert.IsType<CHudMinigame_Puzzle>(mg.Hud);
				Assert.False(mg.World.Logged("Minigame Prefab Load Failed"));
			}
		}
	}
}
