/*
 * Toggles audio categories in the settings menu and checks CAudioManager's mute flags before and
 * after a Restart. Leaving with Escape writes the settings so they survive a restart, while a
 * restart without leaving the menu loses the change. A selected toggle marks a muted category.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class SettingsTests
	{
		[Fact]
		public void TheTogglesMuteTheirCategoriesAndTheBackKeySavesThemForTheNextStart()
		{
			using (GameWorld world = new GameWorld())
			{
				world.ToMainMenu();
				world.Click("Btn_Settings");
				world.RunUntil(() => world.IsRunning("Scn_GuiSettings"));
				Assert.False(world.Button("Btn_Music").Selected);

				world.Click("Btn_Music");
				world.Click("Btn_Speech");
				Assert.True(world.Button("Btn_Music").Selected);
				// Each toggle mutes only its own category, so effects stay unmuted.
				Assert.True(CAudioManager.Instance.GetCategoryMute(AudioCategory.Music));
				Assert.False(CAudioManager.Instance.GetCategoryMute(AudioCategory.SoundEffects));
				Assert.True(CAudioManager.Instance.GetCategoryMute(AudioCategory.Speech));

				world.PressKey(KeyCode.Escape);
				world.RunUntil(() => world.IsRunning("Scn_GuiMain"));

				world.Restart();
				Assert.True(CAudioManager.Instance.GetCategoryMute(AudioCategory.Music));
				Assert.False(CAudioManager.Instance.GetCategoryMute(AudioCategory.SoundEffects));
				Assert.True(CAudioManager.Instance.GetCategoryMute(AudioCategory.Speech));
				// After the restart the mute flags come back while the music volume stays at its
				// default.
				Assert.Equal(CBTConstants.DEFAULT_MUSIC_VOLUME, CAudioManager.Instance.GetCategoryVolume(AudioCategory.Music));
				world.ToMainMenu();
				world.Click("Btn_Settings");
				world.RunUntil(() => world.IsRunning("Scn_GuiSettings"));
				Assert.True(world.Button("Btn_Music").Selected);
				Assert.False(world.Button("Btn_Effects").Selected);
			}
		}

		[Fact]
		public void ChangesLeftUnsavedAreLostAtTheNextStart()
		{
			using (GameWorld world = new GameWorld())
			{
				world.ToMainMenu();
				world.Click("Btn_Settings");
				world.RunUntil(() => world.IsRunning("Scn_GuiSettings"));
				world.Click("Btn_Effects");
				Assert.True(CAudioManager.Instance.GetCategoryMute(AudioCategory.SoundEffects));

				world.Restart();
				// The menu was never left, so nothing was written and the restart starts from
				// defaults.
				Assert.False(CAudioManager.Instance.GetCategoryMute(AudioCategory.SoundEffects));
			}
		}
	}
}
