/*
 * Tests how CGuiScreen objects in a written scene register with the CRecGuiLogic whose GuiScene
 * matches the screen's scene name. A registered screen gets its own layer in the range 16 to 30.
 * The GUI camera then renders only that layer, and the screen's elements are moved onto it.
 * Removing the logic destroys the screen and frees the layer. A screen named "#NONE#" is driven by
 * CScreenManager instead of a logic.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class GuiScreenTests
	{
		/// <summary>
		/// s_Scene must be set before AddLogic because the CRecGuiLogic constructor copies it into
		/// GuiScene.
		/// </summary>
		static CRecGuiLogic AddGuiLogic(Tk2dWorld _World, string _Scene, string _Json)
		{
			_World.WriteScene(_Scene, _Json);
			CRecGuiLogic.s_Scene = _Scene;
			return CLogicManager.Instance.AddLogic<CRecGuiLogic>();
		}

		[Fact]
		public void AScreenRegistersWithTheLogicOfItsSceneOnALockedLayer()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				CRecGuiLogic logic = AddGuiLogic(world, "Scn_A", GuiScenes.Screen("Scn_A", GuiScenes.Button("Btn", 0, 0)));

				EngineHost.Frame(0.1f);
				Camera camera = GameObject.Find("GuiCam").GetComponent<Camera>();
				// One frame is not enough to register: the camera stays disabled until the screen
				// is set up.
				Assert.False(logic.m_bScreenInit);
				Assert.False(camera.enabled);

				EngineHost.Frame(0.1f);
				CGuiScreen screen = Assert.Single(logic.GuiScreens);
				Assert.True(logic.m_bScreenInit);
				Assert.InRange(screen.Layer, 16, 30);
				// The culling mask holds only the screen's layer bit; for example, layer 16 gives
				// 65536.
				Assert.Equal(1 << screen.Layer, camera.cullingMask);
				Assert.Equal(screen.Layer, GameObject.Find("GuiCam/Menu/Btn").layer);
				Assert.True(camera.enabled);
				Assert.Same(logic, screen.GuiCallbackReceiver);
			}
		}

		[Fact]
		public void TwoLogicsOfOneSceneGetOneScreenEach()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				CRecGuiLogic first = AddGuiLogic(world, "Scn_A", GuiScenes.Screen("Scn_A"));
				// The second logic reads the same s_Scene, so both logics load Scn_A and each
				// receives its own screen.
				CRecGuiLogic second = CLogicManager.Instance.AddLogic<CRecGuiLogic>();

				EngineHost.Frames(2);

				Assert.Single(first.GuiScreens);
				Assert.Single(second.GuiScreens);
				Assert.NotSame(first.GuiScreens[0], second.GuiScreens[0]);
				Assert.NotEqual(first.GuiScreens[0].Layer, second.GuiScreens[0].Layer);
			}
		}

		[Fact]
		public void AScreenOfAnotherSceneDoesNotRegister()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				// The screen names another scene, so it never registers with this logic.
				CRecGuiLogic logic = AddGuiLogic(world, "Scn_A", GuiScenes.Screen("Scn_Elsewhere"));

				EngineHost.Frames(3);

				Assert.Empty(logic.GuiScreens);
				Assert.False(logic.m_bScreenInit);
			}
		}

		[Fact]
		public void RemovingTheLogicDestroysItsScreenAndFreesItsLayer()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				CRecGuiLogic logic = AddGuiLogic(world, "Scn_A", GuiScenes.Screen("Scn_A"));
				EngineHost.Frames(2);
				int layer = logic.GuiScreens[0].Layer;

				CLogicManager.Instance.RemoveLogic(logic);
				EngineHost.Frames(2);
				// The screen's camera object is destroyed together with the logic.
				Assert.Null(GameObject.Find("GuiCam"));

				CRecGuiLogic next = CLogicManager.Instance.AddLogic<CRecGuiLogic>();
				EngineHost.Frames(2);
				// The freed layer is handed out again to the next screen.
				Assert.Equal(layer, next.GuiScreens[0].Layer);
			}
		}

		[Fact]
		public void AScreenOfNoSceneIsUpdatedByTheScreenManager()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				world.AddManager<CScreenManager>();
				// With scene name "#NONE#", no logic owns the screen and CScreenManager drives its
				// buttons.
				world.WriteScene("Scn_Free", GuiScenes.Screen("#NONE#", GuiScenes.Button("Btn", 0, 0)));
				UnityEngine.SceneManagement.SceneManager.LoadScene("Scn_Free", UnityEngine.SceneManagement.LoadSceneMode.Additive);
				EngineHost.Frames(2);
				CGuiButton button = GameObject.Find("GuiCam/Menu/Btn").GetComponent<CGuiButton>();

				// ScreenPos(0,0) is (512,384), the centre of the button at world origin.
				Pointer.MoveTo(GuiScenes.ScreenPos(0, 0));
				Pointer.Button(true);

				Assert.Equal(CStateObjects.EState.STATE_PRESSED, button.m_eState);
			}
		}
	}
}
