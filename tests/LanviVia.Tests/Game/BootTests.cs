/*
 * Boots the game in a GameWorld harness and checks the startup sequence. The first test follows
 * the default boot to the title scene. It then loads another scene to check that the data handlers
 * and controllers stay while the init object does not. The other two tests create the world with
 * false and load the startup scene themselves. They then either hold back one data handler or
 * register a duplicate uid, to show that the start waits for it or stops.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
				// Five handlers take part, the same count found again after the scene change.
				Assert.True(world.Logged("REBUILDED DATA (Num Handlers: 5 )"));
				Assert.NotNull(CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestData>(100));
				Assert.NotNull(CBaseDataHandler.GetDataObjectByUIDOrNull<CQuestTaskDelay>(101));

				// the ten managers, in the order they were added
				List<CDralaviaManagerBase> managers = (List<CDralaviaManagerBase>)typeof(CDralaviaMasterManager)
					.GetField("m_Managers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CDralaviaMasterManager.Instance);
				Assert.Equal(new[] { typeof(CDralaviaLogFileManager), typeof(CInputManager), typeof(CAudioManager), typeof(CGuiManager),
					typeof(CLogicManager), typeof(CSoundManager), typeof(CPersistenceManager), typeof(CLocationManager),
					typeof(CTriggerManager), typeof(CGameManager) }, managers.Select(_M => _M.GetType()));
				// The log file manager wrote exactly one file under the world's data folder.
				Assert.Single(Directory.GetFiles(Path.Combine(world.Root, "data"), "log-*.txt"));
				Assert.Equal(CBTConstants.DEFAULT_MUSIC_VOLUME, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));
				Assert.Equal(CBTConstants.DEFAULT_SFX_VOLUME, CAudioManager.Instance.GetCategoryVolume(AudioCategory.SoundEffects));
				Assert.Equal(CBTConstants.DEFAULT_SPEECH_VOLUME, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Speech));
				Assert.Equal(EGameState.CREATEMENU, CGameManager.Instance.getCurrentState());
				Assert.True(world.IsRunning("Scn_GuiTitle"));
				Assert.Equal("sfx_me_button_fwrd", CGuiButton.SfxPressDefault);

				SceneManager.LoadScene("Scn_Schrottplatz");
				// Two frames pass before the checks run on the new scene.
				world.Frames(2);
				// The init object is gone after the change, while all five handlers remain.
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
				// With ItemData inactive, thirty frames pass without the game starting.
				// Reactivating it lets the boot reach the title.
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
				// Adds a second quest handler whose quest reuses uid 100, which the startup data
				// already holds.
				EngineHost.LoadObjectDescription("{\"name\":\"MoreQuests\",\"components\":[{\"type\":\"CQuestDataHandler\",\"m_QuestList\":[{\"m_iUid\":100}]}]}");
				world.Frames(30);
				Assert.True(world.Logged("An object with uid 100 is already registered!"));
				// No logic manager exists, so the boot stopped before that manager was added.
				Assert.Null(CLogicManager.Instance);
			}
		}
	}
}
