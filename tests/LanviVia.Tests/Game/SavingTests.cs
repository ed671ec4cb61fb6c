/*
 * Writes profiles through CPersistenceManager, then restarts or boots over prepared PlayerPrefs
 * and checks what is loaded. Only changes followed by SaveGame survive a restart. A save string
 * that does not parse is logged and replaced by the serialized empty save data.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// The three profiles in PlayerPrefs "game" and the preferences in "preferences".
	/// </summary>
	public class SavingTests
	{
		static CPersistenceManager Persistence
		{
			get { return CDralaviaMasterManager.Instance.Get<CPersistenceManager>(); }
		}

		[Fact]
		public void SavedProfilesAreThereAtTheNextStart()
		{
			using (GameWorld world = new GameWorld())
			{
				Persistence.GetProfile(0).SetIconIdx(2);
				Persistence.GetProfile(0).SetCurQuestUID(100);
				Persistence.SaveGame();
				// This change comes after SaveGame, so the restart loses it.
				Persistence.GetProfile(1).SetIconIdx(1);
				world.Restart();

				Assert.True(Persistence.GetProfile(0).IsUsed());
				Assert.Equal(4, Persistence.GetProfile(0).GetIconIdx());
				Assert.Equal(100, Persistence.GetProfile(0).GetCurQuestUID());
				Assert.False(Persistence.GetProfile(1).IsUsed());
				Assert.False(Persistence.GetProfile(2).IsUsed());
			}
		}

		[Fact]
		public void ASaveThatDoesNotParseIsCleared()
		{
			using (GameWorld world = new GameWorld(false))
			{
				// The JSON stops right after "profile_0":, so parsing fails. It has to be written
				// before Boot reads it.
				PlayerPrefs.SetString("game", "{\"id\":\"LANVIVIA_POKAL\",\"version\":\"1\",\"profile_0\":");
				world.Boot();
				Assert.True(world.Logged("error loading game"));
				Assert.False(Persistence.GetProfile(0).IsUsed());
				Assert.Equal(Persistence.saveGameData.Serialize(), PlayerPrefs.GetString("game"));
			}
		}

		[Fact]
		public void AProfileNumberOutOfRangeGivesTheFirstProfile()
		{
			using (GameWorld world = new GameWorld())
			{
				// Index 3 lies past the three profiles and returns the very object at index 0.
				Assert.Same(Persistence.GetProfile(0), Persistence.GetProfile(3));
			}
		}
	}
}
