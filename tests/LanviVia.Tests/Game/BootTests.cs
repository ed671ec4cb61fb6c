using System.IO;
using LanviVia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace GameTests
{
	public class BootTests
	{
		[Fact]
		public void StartupSceneBootsToTheTitleWithTheDataRebuiltTheManagersAddedAndTheDataKept()
		{
			using (GameWorld world = new GameWorld())
			{
				Assert.True(world.Logged("### STARTGAME in CBTGameInit"));
				Assert.True(world.Logged("REBUILDED DATA (Num Handlers: 5 )"));
				Assert.NotNull(CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestData>(100));
				Assert.NotNull(CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestTaskDelay>(101));

				CDralaviaMasterManager master = CDralaviaMasterManager.Instance;
				Assert.NotNull(master.Get<CInputManager>());
				Assert.NotNull(master.Get<CGuiManager>());
				Assert.NotNull(master.Get<CLogicManager>());
				Assert.NotNull(master.Get<CSoundManager>());
				Assert.NotNull(master.Get<CPersistenceManager>());
				Assert.NotNull(master.Get<CLocationManager>());
				Assert.NotNull(master.Get<CTriggerManager>());
				Assert.NotNull(master.Get<CGameManager>());
				Assert.Single(Directory.GetFiles(Path.Combine(world.Root, "data"), "log-*.txt"));
				Assert.Equal(CBTConstants.DEFAULT_MUSIC_VOLUME, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));
				Assert.Equal(CBTConstants.DEFAULT_SFX_VOLUME, CAudioManager.Instance.GetCategoryVolume(AudioCategory.SoundEffects));
				Assert.Equal(EGameState.CREATEMENU, CGameManager.Instance.getCurrentState());
				Assert.True(world.IsRunning("Scn_GuiTitle"));
				Assert.Equal("sfx_me_button_fwrd", CGuiButton.SfxPressDefault);

				SceneManager.LoadScene("Scn_Schrottplatz");
				world.Frames(2);
				Assert.Null(Object.FindObjectOfType<CBTGameInit>());
				Assert.Equal(5, Object.FindObjectsOfType<CBaseDataHandler>().Length);
				Assert.NotNull(CQuestController.Instance);
				Assert.NotNull(CDialogController.Instance);
			}
		}

		[Fact]
		public void TheGameWaitsForEveryListedHandler()
		{
			using (GameWorld world = new GameWorld(false))
			{
				EngineHost.LoadScene("StartupScene");
				GameObject items = GameObject.Find("ItemData");
				items.SetActive(false);
				world.Frames(30);
				Assert.False(world.Logged("### STARTGAME"));

				items.SetActive(true);
				world.RunUntil(() => world.IsRunning("Scn_GuiTitle"));
			}
		}

		[Fact]
		public void ADuplicateUidStopsTheStart()
		{
			using (GameWorld world = new GameWorld(false))
			{
				EngineHost.LoadScene("StartupScene");
				EngineHost.LoadObjectDescription("{\"name\":\"MoreQuests\",\"components\":[{\"type\":\"CQuestDataHandler\",\"m_QuestList\":[{\"m_iUid\":100}]}]}");
				world.Frames(30);
				Assert.True(world.Logged("An object with uid 100 is already registered!"));
				Assert.Null(CLogicManager.Instance);
			}
		}
	}
}
