/*
 * Tests CInputManager against the simulated InputDevice: click edges, the back key, two-finger
 * zoom, one-finger scroll limited by an optional area, typed text and tilt parallax. Each state is
 * read after EngineHost frames, because the manager samples the device once per frame.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class InputManagerTests
	{
		static CInputManager Input
		{
			get { return CInputManager.Instance; }
		}

		static void Touches(params Touch[] _Touches)
		{
			// Replaces the whole simulated touch list for the frames that follow; calling it with
			// no arguments removes every touch.
			InputDevice.Touches.Clear();
			InputDevice.Touches.AddRange(_Touches);
		}

		static Touch T(int _Finger, float _X, float _Y, float _DX, float _DY)
		{
			// A touch with a nonzero delta is Moved; otherwise it is Stationary.
			return new Touch { position = new Vector2(_X, _Y), deltaPosition = new Vector2(_DX, _DY), phase = (_DX != 0 || _DY != 0) ? TouchPhase.Moved : TouchPhase.Stationary };
		}

		[Fact]
		public void AClickIsReportedDownThenHeldThenUp()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();

				// Pointer.Button runs a frame, so the press frame reports both the down edge and
				// the held state.
				Pointer.Button(true);
				Assert.True(Input.InputClickDown);
				Assert.True(Input.InputClick);

				EngineHost.Frame(0.1f);
				// On the next frame only the held state remains.
				Assert.False(Input.InputClickDown);
				Assert.True(Input.InputClick);
				Assert.False(Input.InputClickUp);

				Pointer.Button(false);
				Assert.False(Input.InputClick);
				Assert.True(Input.InputClickUp);
			}
		}

		[Fact]
		public void TheBackKeyIsReleasedOnTheFrameEscapeGoesUp()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();

				InputDevice.SetKey(KeyCode.Escape, true);
				EngineHost.Frame(0.1f);
				// Holding Escape doesn't count; only the frame it goes up does, and the next frame
				// is false again.
				Assert.False(CInputManager.IsBackKeyReleased());

				InputDevice.SetKey(KeyCode.Escape, false);
				EngineHost.Frame(0.1f);
				Assert.True(CInputManager.IsBackKeyReleased());

				EngineHost.Frame(0.1f);
				Assert.False(CInputManager.IsBackKeyReleased());
			}
		}

		[Fact]
		public void TwoFingersSpreadingZoomInAroundTheirMiddleOnlyWhenZoomIsEnabled()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				// An orthographic main camera with half height 384 on the 768-pixel screen maps
				// one pixel to one world unit.
				CUnityUtils.CreateOrthoMainCamera("Main", 384, 0);

				Touches(T(0, 480, 484, -20, 0), T(1, 744, 484, 20, 0));
				EngineHost.Frame(0.1f);
				// Spreading fingers are ignored while EnableZoom is off.
				Assert.False(Input.ActivatedZoom);
				Assert.Equal(0, Input.CurrentZoom);

				Input.EnableZoom = true;
				Touches(T(0, 460, 484, -20, 0), T(1, 764, 484, 20, 0));
				EngineHost.Frame(0.1f);

				Assert.True(Input.ActivatedZoom);
				Assert.Equal(20, Input.CurrentZoom, 3);
				// The zoom point is the fingers' midpoint (612,484), taken relative to the screen
				// centre (512,384), which gives (100,100).
				Assert.Equal(100, Input.ZoomPoint.x, 3);
				Assert.Equal(100, Input.ZoomPoint.y, 3);

				// Lifting all fingers ends the zoom and resets it to 0.
				Touches();
				EngineHost.Frame(0.1f);
				Assert.False(Input.ActivatedZoom);
				Assert.Equal(0, Input.CurrentZoom);
			}
		}

		[Fact]
		public void OneFingerDraggingScrollsWhenScrollingIsEnabled()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				Input.EnableScrolling = true;
				Touches(T(0, 512, 384, 0, 0));
				Pointer.MoveTo(new Vector3(512, 384, 0));
				Pointer.Button(true);
				Assert.True(Input.ActivatedScrolling);

				Pointer.MoveTo(new Vector3(614.4f, 384, 0));
				EngineHost.Frame(0.1f);
				// 0.1 of the screen width, scaled to 768 and by the speed factors 30 and 0.02
				Assert.Equal(46.08f, Input.CurrentScrollDeltaPosition.x, 2);

				// A second finger on the screen stops one-finger scrolling.
				Touches(T(0, 512, 384, 0, 0), T(1, 600, 384, 0, 0));
				Pointer.MoveTo(new Vector3(716.8f, 384, 0));
				EngineHost.Frame(0.1f);
				Assert.False(Input.ActivatedScrolling);

				// With scrolling disabled, a single-finger drag does not activate scrolling.
				Input.EnableScrolling = false;
				Touches(T(0, 512, 384, 0, 0));
				Pointer.MoveTo(new Vector3(819.2f, 384, 0));
				EngineHost.Frame(0.1f);
				Assert.False(Input.ActivatedScrolling);
			}
		}

		[Fact]
		public void WithAScrollAreaOnlyADragStartedInsideItScrolls()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				// The 200x100 area sits at x 300, so a press at world (0,0) is outside it and a
				// press at (300,0) is inside.
				world.WriteScene("Scn_Scroll", GuiScenes.Screen("#NONE#", GuiScenes.Element("CGuiElement", "Area", 300, 0)));
				UnityEngine.SceneManagement.SceneManager.LoadScene("Scn_Scroll", UnityEngine.SceneManagement.LoadSceneMode.Additive);
				EngineHost.Frames(2);
				Input.EnableScrolling = true;
				Input.ScrollGuiElement = GameObject.Find("GuiCam/Menu/Area").GetComponent<CGuiElement>();
				Touches(T(0, 512, 384, 0, 0));

				Pointer.MoveTo(GuiScenes.ScreenPos(0, 0));
				Pointer.Button(true);
				Assert.False(Input.ActivatedScrolling);
				Pointer.Button(false);

				Pointer.MoveTo(GuiScenes.ScreenPos(300, 0));
				Pointer.Button(true);
				Assert.True(Input.ActivatedScrolling);
			}
		}

		[Fact]
		public void TypedTextReachesKeyboardTextWithBackspaceAndWithoutLineEnds()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();

				// The backspace removes "b" and the newline is dropped: "ab\bc\n" becomes "ac".
				InputDevice.TypedText = "ab\bc\n";
				EngineHost.Frame(0.1f);

				Assert.Equal("ac", Input.KeyboardText);
			}
		}

		[Fact]
		public void TheDeviceKeyboardEditsTheTextFieldUntilDone()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				// The text field starts with "Ann", and typed characters are appended to it.
				Input.StartTextFieldModification("Ann");
				Assert.False(Input.KeyboardDone);

				InputDevice.TypedText = "a\n";
				EngineHost.Frame(0.1f);

				Assert.Equal("Anna", Input.KeyboardText);
				// The newline both finishes editing and is left out of the text.
				Assert.True(Input.KeyboardDone);
			}
		}

		[Fact]
		public void TiltingTheDeviceDrivesTheParallaxBeyondADeadZone()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();

				// A sideways tilt of 0.5 with a y of 0.05 does not activate parallax.
				InputDevice.Acceleration = new Vector3(0.5f, 0.05f, 0);
				EngineHost.Frame(0.1f);
				Assert.False(Input.ActivatedParallaxEffect);

				InputDevice.Acceleration = new Vector3(0, -0.3f, 0);
				EngineHost.Frame(0.1f);
				Assert.True(Input.ActivatedParallaxEffect);
				// A device y of -0.3 appears on CurrentAcceleration.x as +0.3 times the scroll
				// factor, while CurrentAcceleration.y stays 0.
				Assert.Equal(0.3f * CGameGlobals.InputAccelerationScrollCalcFaktor, Input.CurrentAcceleration.x, 4);
				Assert.Equal(0, Input.CurrentAcceleration.y);
			}
		}
	}
}
