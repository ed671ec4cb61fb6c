/*
 * Drives the credits, advertisement and help-voice screens through GameWorld by clicking buttons
 * and running frames, then checks button states, the credits text animation and the audio manager.
 * RunToCredits is shared by both credits tests. It waits for the scene's TextAnim object, gives
 * its Animation a clip, and only then waits until the credits GUI counts as running.
 */
using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// Credits (with the other-games panel at the end of the story), the advertisement screen and
	/// the menus' help voice.
	/// </summary>
	public class CreditsTests
	{
		/// <summary>
		/// Returns null while the credits scene is absent or the object has no Animation, so it can
		/// serve as a RunUntil condition.
		/// </summary>
		static Animation TextAnim()
		{
			GameObject text = GameObject.Find("Scn_GuiCredits/Menu/TextAnim");
			return text == null ? null : text.GetComponent<Animation>();
		}

		/// <summary>
		/// Runs until the credits scene is there and gives its text animation a clip (art the
		/// description cannot hold), then until the credits run.
		/// </summary>
		static void RunToCredits(GameWorld _World)
		{
			_World.RunUntil(() => TextAnim() != null);
			// The clip is assigned between the two waits, so it is in place before the credits
			// start playing it. A length of 60 seconds keeps it playing through the isPlaying
			// asserts.
			AnimationClip clip = new AnimationClip();
			clip.name = "CreditsText";
			clip.length = 60f;
			TextAnim().clip = clip;
			_World.RunUntil(() => _World.IsRunning("Scn_GuiCredits"));
		}

		[Fact]
		public void FromTheMainMenuTheCreditsRunAtOnce()
		{
			using (GameWorld world = new GameWorld())
			{
				world.ToMainMenu();
				world.Click("Btn_Credits");
				RunToCredits(world);
				Assert.True(world.Button("Btn_Back").Enabled);
				Assert.False(world.Button("BtnCloseOtherGames").Enabled);
				Assert.True(TextAnim().isPlaying);
				Assert.Equal("Mitwirkende", GameObject.Find("Scn_GuiCredits/Menu/TextAnim/Text").GetComponent<CGuiTextComponent>().Text);
			}
		}

		[Fact]
		public void AtTheEndOfTheStoryTheOtherGamesPanelMustBeClosedFirst()
		{
			using (GameWorld world = new GameWorld())
			{
				// BackToMenu(true) opens the credits in their end-of-story form, with the
				// other-games panel shown, without passing through the main menu.
				CGameManager.Instance.BackToMenu(true);
				RunToCredits(world);
				CGuiElement otherGames = GameObject.Find("Scn_GuiCredits/Menu/OtherGames").GetComponent<CGuiElement>();
				Assert.True(otherGames.IsVisible());
				Assert.False(world.Button("Btn_Back").Enabled);
				Assert.False(TextAnim().isPlaying);
				// While the panel is open, Back is disabled, so this click leaves the credits
				// scene running.
				world.Click("Btn_Back");
				Assert.True(world.IsRunning("Scn_GuiCredits"));

				world.Click("BtnCloseOtherGames");
				Assert.False(otherGames.IsVisible());
				Assert.True(world.Button("Btn_Back").Enabled);
				Assert.True(TextAnim().isPlaying);
				world.Click("Btn_Back");
				world.RunUntil(() => world.IsRunning("Scn_GuiMain"));
			}
		}

		[Fact]
		public void BackFromTheAdvertisementSavesThePreferences()
		{
			using (GameWorld world = new GameWorld())
			{
				world.ToMainMenu();
				world.Click("Btn_Advertisement");
				world.RunUntil(() => world.IsRunning("Scn_GuiAdvertisement"));
				// Nothing has written the preferences key up to here; it appears only once Back
				// returns to the main menu.
				Assert.False(PlayerPrefs.HasKey("preferences"));
				world.Click("Btn_Back");
				world.RunUntil(() => world.IsRunning("Scn_GuiMain"));
				Assert.True(PlayerPrefs.HasKey("preferences"));
			}
		}

		[Fact]
		public void HelpPlaysTheMenusHelpVoiceAndAgainStopsIt()
		{
			// Boot is deferred so the help voice prefab already exists in Resources when the game
			// starts.
			using (GameWorld world = new GameWorld(false))
			{
				world.WriteSound("Take_NS_011", AudioCategory.Speech, 5f);
				world.Boot();
				world.ToMainMenu();
				world.Click("Btn_Help");
				Assert.True(CAudioManager.Instance.IsPlaying("Take_NS_011"));
				Assert.True(world.Button("Btn_Help").Selected);

				world.Click("Btn_Help");
				Assert.False(CAudioManager.Instance.IsPlaying("Take_NS_011"));
				Assert.False(world.Button("Btn_Help").Selected);

				world.Click("Btn_Help");
				// 180 frames at 1/30 s last six seconds, longer than the five-second clip, so the
				// button deselects itself when the voice ends.
				world.Frames(6 * 30);
				Assert.False(world.Button("Btn_Help").Selected);
			}
		}
	}
}
