/*
 * Starts each test at the main menu through ToMainMenu and drives it with clicks and the Escape
 * key. The theory checks that each listed button replaces the main menu's GUI logic with its own
 * scene, and that Back brings the main menu back. The other tests cover quitting and the numbered
 * minigame list, whose buttons end in a MINIGAME request recorded in CLogicLoading.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class MainMenuTests
	{
		[Theory]
		[InlineData("Btn_NewGame", "Scn_GuiSaveGame")]
		[InlineData("Btn_Continue", "Scn_GuiSaveGame")]
		[InlineData("Btn_Settings", "Scn_GuiSettings")]
		[InlineData("Btn_Credits", "Scn_GuiCredits")]
		[InlineData("Btn_Advertisement", "Scn_GuiAdvertisement")]
		public void EachMenuButtonOpensItsMenuAndBackReturns(string _Button, string _Scene)
		{
			using (GameWorld world = new GameWorld())
			{
				world.ToMainMenu();
				world.Click(_Button);
				world.RunUntil(() => world.IsRunning(_Scene));
				// Gui returns null here, so the main menu's GUI logic is removed rather than
				// hidden while the submenu runs.
				Assert.Null(world.Gui("Scn_GuiMain"));

				world.Click("Btn_Back");
				world.RunUntil(() => world.IsRunning("Scn_GuiMain"));
			}
		}

		[Fact]
		public void QuitAndTheBackKeyQuit()
		{
			using (GameWorld world = new GameWorld())
			{
				world.ToMainMenu();
				world.Click("Btn_Quit");
				Assert.True(EngineHost.QuitRequested);

				// The flag is reset by hand so that the Escape key is checked on its own.
				EngineHost.QuitRequested = false;
				world.PressKey(KeyCode.Escape);
				Assert.True(EngineHost.QuitRequested);
			}
		}

		[Fact]
		public void TheMinigameListNumbersItsButtonsAndAButtonAsksForItsMinigame()
		{
			using (GameWorld world = new GameWorld())
			{
				world.ToMainMenu();
				// the game keeps its own minigame button Btn_MG off; the scene's Btn_Minigames opens the list
				Assert.False(world.Button("Btn_MG").Enabled);
				Assert.False(world.Button("Btn_MG07").IsVisible());
				world.Click("Btn_Minigames");
				CGuiButton button = world.Button("Btn_MG07");
				Assert.True(button.IsVisible());
				// The event identifier holds the number without a leading zero, while the label
				// keeps two digits.
				Assert.Equal("7", button.EventIdentifier);
				Assert.Equal("07", button.GetComponentInChildren<CGuiTextComponent>().Text);
				Assert.False(world.Button("Btn_NewGame").IsVisible());

				world.Click("Btn_MG_Back");
				Assert.True(world.Button("Btn_NewGame").IsVisible());
				Assert.False(world.Button("Btn_MG07").IsVisible());
				Assert.True(world.Button("Btn_MG").Enabled);

				world.Click("Btn_Minigames");
				world.Click("Btn_MG20");
				Assert.Equal(EGameState.MINIGAME, CGameManager.Instance.getCurrentState());
				Assert.Equal(EGameState.MINIGAME, CLogicLoading.startingState);
				// Button 20 yields the identifier GameStateMG_20, the same form GameStateTests
				// uses for minigame 05.
				Assert.Equal("GameStateMG_20", CLogicLoading._params.m_Identifier);
			}
		}
	}
}
