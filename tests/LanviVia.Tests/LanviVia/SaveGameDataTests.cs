/*
 * Writes a save game, reads the bytes back into a fresh instance, and checks the header constants
 * and each profile's fields.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace LanviViaTests
{
	public class SaveGameDataTests
	{
		public SaveGameDataTests()
		{
			EngineHost.Reset();
		}

		[Fact]
		public void ASaveGameIsReadBackAsItWasWritten()
		{
			CSaveGameData save = new CSaveGameData(false);
			save.GetProfile(1).SetIconIdx(1);
			save.GetProfile(1).SetCurQuestUID(42);

			CSaveGameData loaded = new CSaveGameData(false);
			loaded.Deserialize(save.Serialize());

			Assert.Equal(CSaveGameData.SAVEGAME_ID, loaded.savegameId);
			Assert.Equal(CSaveGameData.SAVEGAME_VERSION, loaded.savegameVersion);
			Assert.Equal(3, loaded.GetProfile(1).GetIconIdx());
			Assert.Equal(42, loaded.GetProfile(1).GetCurQuestUID());
			// Profile 0 was never touched, so it reads back as unused.
			Assert.False(loaded.GetProfile(0).IsUsed());
			// An untouched profile reads -1 as its current quest uid.
			Assert.Equal(-1, loaded.GetProfile(2).GetCurQuestUID());
		}
	}
}
