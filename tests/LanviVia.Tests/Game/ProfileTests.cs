/*
 * Goes through the profile menu and the icon select by clicking, and reads the results from
 * CPersistenceManager, PlayerPrefs and CLogicLoading's statics. WithSecondProfileUsed saves
 * profile 1 as used and restarts, so those tests begin from a loaded save rather than from
 * in-memory state. A new game on a free slot goes straight to the icons, one on a used slot first
 * asks through a requester, and Continue starts only from a used slot.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// The profile menu (CMenuSaveGame) and the icon select (CMenuIcon) that starts a new game.
	/// </summary>
	public class ProfileTests
	{
		/// <summary>
		/// Looked up on each use, because Restart replaces the master manager and its managers.
		/// </summary>
		static CPersistenceManager Persistence
		{
			get { return CDralaviaMasterManager.Instance.Get<CPersistenceManager>(); }
		}

		static void Open(GameWorld _World, string _Button)
		{
			_World.ToMainMenu();
			_World.Click(_Button);
			_World.RunUntil(() => _World.IsRunning("Scn_GuiSaveGame"));
		}

		/// <summary>
		/// A saved game whose second profile is used.
		/// </summary>
		static GameWorld WithSecondProfileUsed()
		{
			GameWorld world = new GameWorld();
			// Once saved with an icon and a quest, the profile counts as used; Restart then
			// reloads it from PlayerPrefs.
			Persistence.GetProfile(1).SetIconIdx(0);
			Persistence.GetProfile(1).SetCurQuestUID(100);
			Persistence.SaveGame();
			world.Restart();
			return world;
		}

		static string Label(string _Button)
		{
			// Reads the text under a slot button. Slot names count from 00, while labels count
			// from 1.
			return GameObject.Find("Scn_GuiSaveGame/Menu/hm_savegame/" + _Button + "/Text").GetComponent<CGuiTextComponent>().Text;
		}

		[Fact]
		public void ANewGameOnAFreeSlotGoesToTheIconsAndAnIconStartsTheStoryWithASavedProfile()
		{
			using (GameWorld world = new GameWorld())
			{
				Open(world, "Btn_NewGame");
				Assert.Equal("Spielstand 1", Label("Btn_Slot_00"));
				Assert.Equal("Spielstand 3", Label("Btn_Slot_02"));
				world.Click("Btn_Slot_02");
				world.RunUntil(() => world.IsRunning("Scn_GuiIcon"));
				// Choosing slot 02 already makes it the current profile, before any icon is
				// picked.
				Assert.Equal(2, Persistence.GetCurProfileIdx());

				world.Click("Btn_Icon_1");
				CProfileData profile = Persistence.GetProfile(2);
				Assert.True(profile.IsUsed());
				Assert.Equal(3, profile.GetIconIdx());
				// Picking an icon puts the profile at quest 100, writes it into the "game" key,
				// and asks for GAME at the first location.
				Assert.Equal(100, profile.GetCurQuestUID());
				Assert.Contains("profile_2", PlayerPrefs.GetString("game"));
				Assert.Equal(EGameState.GAME, CLogicLoading.startingState);
				Assert.Equal("GameStateScene", CLogicLoading._params.m_Identifier);
				Assert.Equal("Scn_Schrottplatz", CLocationManager.Instance.NextLocationFile);
			}
		}

		[Fact]
		public void BackFromTheIconsClearsTheChosenProfile()
		{
			using (GameWorld world = WithSecondProfileUsed())
			{
				Open(world, "Btn_NewGame");
				world.Click("Btn_Slot_01");
				world.Click("Btn_Yes");
				world.RunUntil(() => world.IsRunning("Scn_GuiIcon"));
				world.Click("Btn_Back");
				world.RunUntil(() => world.IsRunning("Scn_GuiMain"));
				// Backing out turns the slot back to unused, and the check after Restart shows
				// that the cleared state was saved too.
				Assert.False(Persistence.GetProfile(1).IsUsed());
				world.Restart();
				Assert.False(Persistence.GetProfile(1).IsUsed());
			}
		}

		[Fact]
		public void ANewGameOnAUsedSlotAsksFirstAndNoKeepsTheMenu()
		{
			using (GameWorld world = WithSecondProfileUsed())
			{
				Open(world, "Btn_NewGame");
				Assert.False(world.Button("Btn_Yes").IsVisible());
				world.Click("Btn_Slot_01");
				Assert.True(world.Button("Btn_Yes").IsVisible());
				Assert.Equal("Diesen Spielstand überschreiben?", GameObject.Find("Scn_GuiSaveGame/Menu/Requester/DlgText").GetComponent<CGuiTextComponent>().Text);
				// While the requester is shown, the slot buttons are hidden.
				Assert.False(world.Button("Btn_Slot_00").IsVisible());

				world.Click("Btn_No");
				Assert.False(world.Button("Btn_Yes").IsVisible());
				Assert.True(world.Button("Btn_Slot_00").IsVisible());
				Assert.True(world.IsRunning("Scn_GuiSaveGame"));

				world.Click("Btn_Slot_01");
				world.Click("Btn_Yes");
				world.RunUntil(() => world.IsRunning("Scn_GuiIcon"));
				Assert.True(Persistence.GetProfile(1).IsUsed());
			}
		}

		[Fact]
		public void ContinueStartsOnlyFromAUsedSlot()
		{
			using (GameWorld world = WithSecondProfileUsed())
			{
				Open(world, "Btn_Continue");
				// In Continue mode a free slot is disabled, so clicking it leaves the state at
				// CREATEMENU.
				Assert.Equal(CStateObjects.EState.STATE_DISABLED, world.Button("Btn_Slot_00").m_eState);
				world.Click("Btn_Slot_00");
				Assert.Equal(EGameState.CREATEMENU, CGameManager.Instance.getCurrentState());

				world.Click("Btn_Slot_01");
				Assert.Equal(1, Persistence.GetCurProfileIdx());
				Assert.Equal(EGameState.GAME, CGameManager.Instance.getCurrentState());
				Assert.Equal("GameStateScene", CLogicLoading._params.m_Identifier);
			}
		}
	}
}
