/*
 * Boots to the title and checks its voice, the delayed Next button and quitting with Escape. The
 * title speech is written before Boot so it exists when the title plays it.
 */
using UnityEngine;
using Xunit;

namespace GameTests
{
	public class TitleTests
	{
		[Fact]
		public void TheTitlePlaysTake1ThenEnablesNextAndAHeldMouseButtonOpensTheMainMenu()
		{
			using (GameWorld world = new GameWorld(false))
			{
				world.WriteSound("Take_NS_001", AudioCategory.Speech, 2f);
				world.Boot();
				world.Frames(2);
				Assert.True(CAudioManager.Instance.IsPlaying("Take_NS_001"));
				Assert.False(world.Button("Btn_Next").Enabled);
				Assert.Equal("LanviVia", GameObject.Find("Scn_GuiTitle/Menu/Title").GetComponent<CGuiTextComponent>().Text);

				// A press made before Next is enabled is ignored, and the title stays.
				InputDevice.SetMouseButton(0, true);
				world.Frames(2);
				InputDevice.SetMouseButton(0, false);
				Assert.True(world.IsRunning("Scn_GuiTitle"));

				world.RunUntil(() => world.Button("Btn_Next").Enabled);
				world.ToMainMenu();
				// Once the main menu opens, the title's GUI logic is gone.
				Assert.Null(world.Gui("Scn_GuiTitle"));
			}
		}

		[Fact]
		public void BackOnTheTitleQuits()
		{
			using (GameWorld world = new GameWorld())
			{
				world.PressKey(KeyCode.Escape);
				Assert.True(EngineHost.QuitRequested);
			}
		}
	}
}
