/*
 * Calls CGameManager.SwitchGameState directly and inspects LoadingScene, the LOADINGSTATE tag,
 * CLogicLoading's static startingState and _params, and the logic manager. A switch to MENU first
 * loads LoadingScene and only later moves to CREATEMENU and shows the chosen menu. GAME
 * identifiers naming the credits, the menu or a minigame are turned into MENU or MINIGAME
 * requests.
 */
using LanviVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// MENU, GAME and MINIGAME go through LoadingScene, whose CLogicLoading asks for the CREATE
	/// state after its delay.
	/// </summary>
	public class GameStateTests
	{
		/// <summary>
		/// Builds bare params that carry only an identifier, in the form SwitchGameState receives
		/// for GAME.
		/// </summary>
		static CSceneLogicParams Scene(string _Identifier)
		{
			CSceneLogicParams param = new CSceneLogicParams();
			param.m_Identifier = _Identifier;
			return param;
		}

		[Fact]
		public void AMenuSwitchRunsTheLoadingSceneAndThenCreatesTheMenu()
		{
			using (GameWorld world = new GameWorld())
			{
				CGameManager.Instance.SwitchGameState(EGameState.MENU, new CMenuLogicParams(EMenu.SETTINGS));
				// Two frames are enough for LoadingScene to be loaded while the state is still
				// MENU and no menu scene runs.
				world.Frames(2);
				Assert.True(SceneManager.GetSceneByName("LoadingScene").isLoaded);
				Assert.Equal(EGameState.MENU, CGameManager.Instance.getCurrentState());
				Assert.False(world.IsRunning("Scn_GuiTitle"));
				Assert.NotEmpty(GameObject.FindGameObjectsWithTag("LOADINGSTATE"));

				// Thirty frames, one second, still fall inside the loading delay, so the settings
				// screen is not yet shown.
				world.Frames(30);
				Assert.False(world.IsRunning("Scn_GuiSettings"));
				world.RunUntil(() => world.IsRunning("Scn_GuiSettings"));
				Assert.Equal(EGameState.CREATEMENU, CGameManager.Instance.getCurrentState());
				// Two more frames let the loading scene and its tagged objects go away after
				// CREATEMENU.
				world.Frames(2);
				Assert.Empty(GameObject.FindGameObjectsWithTag("LOADINGSTATE"));
				Assert.False(SceneManager.GetSceneByName("LoadingScene").isLoaded);
				Assert.Single(CLogicManager.Instance.GetLogics<CMenuLogic>());
			}
		}

		[Fact]
		public void TheGameIdentifiersOfTheCreditsAndTheMenuAreReroutedToMenus()
		{
			using (GameWorld world = new GameWorld())
			{
				CGameManager.Instance.SwitchGameState(EGameState.GAME, Scene("GameStateLytCredits"));
				// The state is already MENU right after the call, before any frame has run.
				Assert.Equal(EGameState.MENU, CGameManager.Instance.getCurrentState());
				world.RunUntil(() => world.IsRunning("Scn_GuiCredits"));
				Assert.True(world.Button("BtnCloseOtherGames").Enabled);

				CGameManager.Instance.SwitchGameState(EGameState.GAME, Scene("GameStateLytMenu"));
				world.RunUntil(() => world.IsRunning("Scn_GuiMain"));
				Assert.False(world.IsRunning("Scn_GuiCredits"));
			}
		}

		[Fact]
		public void AMinigameIdentifierAsksForTheMinigameState()
		{
			using (GameWorld world = new GameWorld())
			{
				CGameManager.Instance.SwitchGameState(EGameState.GAME, Scene("GameStateMG_05"));
				// The request lands in CLogicLoading's statics at once. The identifier is kept,
				// but the params become CLogicMinigameBaseParams.
				Assert.Equal(EGameState.MINIGAME, CLogicLoading.startingState);
				Assert.Equal("GameStateMG_05", CLogicLoading._params.m_Identifier);
				Assert.IsType<CLogicMinigameBaseParams>(CLogicLoading._params);
				world.Frames(1);
				Assert.True(SceneManager.GetSceneByName("LoadingScene").isLoaded);
			}
		}
	}
}
