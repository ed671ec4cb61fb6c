/*
 * Tests CGuiButton behaviour in a generated GUI scene: press and release, cancel on moving away,
 * sounds, tip, check and group buttons, state objects and scale, priority, and disabled or hidden
 * buttons. Open writes the scene, sets CRecGuiLogic.s_Scene before adding the logic, and runs two
 * frames. After that, each test drives the pointer and reads the logic's recorded event strings or
 * the buttons' state. Press moves the pointer to the screen point of a GUI position and then holds
 * the button down. The asserts straight after Pointer calls show that the events are recorded at
 * once, with no frame in between.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class ButtonTests
	{
		static CRecGuiLogic Open(Tk2dWorld _World, params string[] _Elements)
		{
			_World.StartFramework();
			_World.WriteScene("Scn_Btn", GuiScenes.Screen("Scn_Btn", _Elements));
			CRecGuiLogic.s_Scene = "Scn_Btn";
			CRecGuiLogic logic = CLogicManager.Instance.AddLogic<CRecGuiLogic>();
			EngineHost.Frames(2);
			return logic;
		}

		static T Find<T>(string _Path) where T : Component
		{
			// Elements sit under GuiCam/Menu, so paths are relative to it, for example "Grp/Btn_1"
			// for a button inside a group.
			return GameObject.Find("GuiCam/Menu/" + _Path).GetComponent<T>();
		}

		static void Press(float _X, float _Y)
		{
			Pointer.MoveTo(GuiScenes.ScreenPos(_X, _Y));
			Pointer.Button(true);
		}

		[Fact]
		public void PressAndReleaseOverAButtonReachTheLogicAndPressSoundsTheDefault()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CRecGuiLogic logic = Open(world, GuiScenes.Button("Btn_Ok", 100, 100));

				// The press at (150, 120) is off the button's (100, 100) position but still hits
				// it, and a press with no sound of its own plays sfx_click.
				Press(150, 120);
				Assert.Equal(new[] { "pressed Btn_Ok" }, logic.Events);
				Assert.True(CAudioManager.Instance.IsPlaying("sfx_click"));

				EngineHost.Frame(1f / 30f);
				// The pressed state is checked after one frame, and it is cleared again by the
				// release.
				Assert.True(CGuiManager.Instance.IsAnyButtonPressed());

				Pointer.Button(false);
				Assert.Equal(new[] { "pressed Btn_Ok", "released Btn_Ok" }, logic.Events);
				Assert.False(CGuiManager.Instance.IsAnyButtonPressed());
			}
		}

		[Fact]
		public void ReleasingAwayFromTheButtonCancelsTheRelease()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CRecGuiLogic logic = Open(world, GuiScenes.Button("Btn_Ok", 0, 0));

				Press(0, 0);
				// Moving to (400, 300) before releasing gives no release event and puts the button
				// back in its normal state.
				Pointer.MoveTo(GuiScenes.ScreenPos(400, 300));
				Pointer.Button(false);

				Assert.Equal(new[] { "pressed Btn_Ok" }, logic.Events);
				Assert.Equal(CStateObjects.EState.STATE_NORMAL, Find<CGuiButton>("Btn_Ok").m_eState);
			}
		}

		[Fact]
		public void AButtonSoundsItsOwnSoundAndNoneSilencesIt()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CRecGuiLogic logic = Open(world,
					GuiScenes.Button("Btn_Own", -200, 0, "\"m_SfxPress\":\"sfx_own\""),
					GuiScenes.Button("Btn_Mute", 200, 0, "\"m_SfxPress\":\"#NONE#\""));
				// The sound is written after the scene is open, and the press still finds it.
				world.WriteSound("sfx_own", AudioCategory.SoundEffects, 0.2f);

				Press(-200, 0);
				Assert.True(CAudioManager.Instance.IsPlaying("sfx_own"));
				Pointer.Button(false);

				Press(200, 0);
				Pointer.Button(false);

				Assert.Equal(new[] { "pressed Btn_Own", "released Btn_Own", "pressed Btn_Mute", "released Btn_Mute" }, logic.Events);
				Assert.False(CAudioManager.Instance.IsPlaying("sfx_click"));
			}
		}

		[Fact]
		public void ATipButtonTipsOnlyWhenReleasedWithinItsDelay()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CRecGuiLogic logic = Open(world, GuiScenes.Button("Btn_Tip", 0, 0, "\"m_bTipButton\":true,\"m_fMaxTipReleaseDelay\":0.5"));

				Press(0, 0);
				// The test relies on three frames staying under the 0.5 s tip delay and thirty
				// frames going past it, so only the short press adds "tipped".
				EngineHost.Frames(3);
				Pointer.Button(false);
				Assert.Equal(new[] { "pressed Btn_Tip", "tipped Btn_Tip" }, logic.Events);

				logic.Events.Clear();
				Press(0, 0);
				EngineHost.Frames(30);
				Pointer.Button(false);
				Assert.Equal(new[] { "pressed Btn_Tip" }, logic.Events);
			}
		}

		[Fact]
		public void ACheckButtonTogglesItsSelectionAndShowsTheSelectedObject()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// The "@" value points at the button's child image Sel by its path, and that image
				// is shown while the button is selected.
				Open(world, GuiScenes.Button("Btn_Check", 0, 0, "\"m_bCheckButton\":true,\"m_SelectedObj\":\"@GuiCam/Menu/Btn_Check/Sel\"", GuiScenes.Image("Sel")));
				CGuiButton button = Find<CGuiButton>("Btn_Check");
				CGuiImage selected = Find<CGuiImage>("Btn_Check/Sel");

				Press(0, 0);
				Pointer.Button(false);
				Assert.True(button.Selected);
				Assert.True(selected.RenderActive);

				Press(0, 0);
				Pointer.Button(false);
				Assert.False(button.Selected);
				Assert.False(selected.RenderActive);
			}
		}

		[Fact]
		public void PressingAGroupButtonSelectsItAndUnselectsTheOther()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// The group is an element whose children are two group buttons, so pressing one
				// can unselect the other.
				Open(world, GuiScenes.Element("CGuiButtonGroup", "Grp", 0, 0, "",
					GuiScenes.Button("Btn_1", -200, 0, "\"m_bIsGroupButton\":true"),
					GuiScenes.Button("Btn_2", 200, 0, "\"m_bIsGroupButton\":true")));
				CGuiButton first = Find<CGuiButton>("Grp/Btn_1");
				CGuiButton second = Find<CGuiButton>("Grp/Btn_2");

				Press(-200, 0);
				Pointer.Button(false);
				Assert.True(first.Selected);

				Press(200, 0);
				Pointer.Button(false);
				Assert.False(first.Selected);
				Assert.True(second.Selected);
				Assert.Same(second, Find<CGuiButtonGroup>("Grp").GetSelected());
			}
		}

		[Fact]
		public void TheStateObjectOfTheCurrentStateShowsAndThePressedButtonGrows()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// The scale list is empty, yet the pressed button grows to 1.15, so a default
				// pressed scale applies. The two state images are children found by their "@"
				// paths.
				Open(world, GuiScenes.Button("Btn", 0, 0,
					"\"m_bUseStateScales\":true,\"m_vStateScales\":[],\"m_StateObjects\":{\"m_Normal\":\"@GuiCam/Menu/Btn/N\",\"m_Pressed\":\"@GuiCam/Menu/Btn/P\"}",
					GuiScenes.Image("N"), GuiScenes.Image("P")));
				CGuiImage normal = Find<CGuiImage>("Btn/N");
				CGuiImage pressed = Find<CGuiImage>("Btn/P");
				Assert.True(normal.RenderActive);
				Assert.False(pressed.RenderActive);

				Press(0, 0);
				// Six frames give the scale time to change before it is checked, both after the
				// press and after the release.
				EngineHost.Frames(6);
				Assert.False(normal.RenderActive);
				Assert.True(pressed.RenderActive);
				Assert.Equal(1.15f, Find<CGuiButton>("Btn").transform.localScale.x, 3);

				Pointer.Button(false);
				EngineHost.Frames(6);
				Assert.True(normal.RenderActive);
				Assert.Equal(1.0f, Find<CGuiButton>("Btn").transform.localScale.x, 3);
			}
		}

		[Fact]
		public void OfOverlappingButtonsTheHigherPriorityTakesThePress()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// Both buttons sit at (0, 0); only Btn_High, with priority 5, gets the press, and
				// Btn_Low stays in its normal state.
				CRecGuiLogic logic = Open(world,
					GuiScenes.Button("Btn_High", 0, 0, "\"m_Priority\":5"),
					GuiScenes.Button("Btn_Low", 0, 0));

				Press(0, 0);

				Assert.Equal(new[] { "pressed Btn_High" }, logic.Events);
				Assert.Equal(CStateObjects.EState.STATE_NORMAL, Find<CGuiButton>("Btn_Low").m_eState);
			}
		}

		[Fact]
		public void ADisabledOrHiddenButtonTakesNoPress()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CRecGuiLogic logic = Open(world, GuiScenes.Button("Btn", 0, 0));
				CGuiButton button = Find<CGuiButton>("Btn");

				// Each case is pressed and released, first with the button disabled and then with
				// it enabled but not rendered, and neither records any event.
				button.Enabled = false;
				Press(0, 0);
				Pointer.Button(false);

				button.Enabled = true;
				button.RenderActive = false;
				Press(0, 0);
				Pointer.Button(false);

				Assert.Empty(logic.Events);
			}
		}
	}
}
