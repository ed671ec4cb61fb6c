/*
 * Tests the hardware back key against CGuiBackButton elements in a generated GUI scene. Open
 * writes the scene, sets the static CRecGuiLogic.s_Scene before adding the logic, and runs two
 * frames. BackKey holds Escape for one 1/30 s frame and releases it in the next, and the test then
 * checks the event strings the logic recorded.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class BackButtonTests
	{
		static CRecGuiLogic Open(Tk2dWorld _World, params string[] _Elements)
		{
			_World.StartFramework();
			_World.WriteScene("Scn_Back", GuiScenes.Screen("Scn_Back", _Elements));
			CRecGuiLogic.s_Scene = "Scn_Back";
			CRecGuiLogic logic = CLogicManager.Instance.AddLogic<CRecGuiLogic>();
			EngineHost.Frames(2);
			return logic;
		}

		static void BackKey()
		{
			// The key is down for exactly one frame and released in the next, so the release is
			// what the test sees.
			InputDevice.SetKey(KeyCode.Escape, true);
			EngineHost.Frame(1f / 30f);
			InputDevice.SetKey(KeyCode.Escape, false);
			EngineHost.Frame(1f / 30f);
		}

		[Fact]
		public void TheBackKeyReleasesTheFirstVisibleBackButtonOnly()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CRecGuiLogic logic = Open(world,
					GuiScenes.Element("CGuiBackButton", "Back_Hidden", -300, 0, "\"m_EventIdentifier\":\"Hidden\""),
					GuiScenes.Element("CGuiBackButton", "Back_1", 0, 0, "\"m_EventIdentifier\":\"Back1\""),
					GuiScenes.Element("CGuiBackButton", "Back_2", 300, 0, "\"m_EventIdentifier\":\"Back2\""));
				GameObject.Find("GuiCam/Menu/Back_Hidden").GetComponent<CGuiBackButton>().RenderActive = false;

				BackKey();

				// Back_Hidden comes first but is not rendered, so it is skipped. Only Back_1
				// answers; Back_2 is never released.
				Assert.Equal(new[] { "released Back1" }, logic.Events);
				Assert.True(CAudioManager.Instance.IsPlaying("sfx_click"));
				Assert.Equal(CStateObjects.EState.STATE_NORMAL, GameObject.Find("GuiCam/Menu/Back_1").GetComponent<CGuiBackButton>().m_eState);
			}
		}

		[Fact]
		public void ABackButtonCanMarkKeyEventsWithBack()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CRecGuiLogic logic = Open(world, GuiScenes.Element("CGuiBackButton", "Back", 0, 0, "\"m_EventIdentifier\":\"Close\""));
				// With this flag set, the key event gets "_BACK" added to its identifier, so
				// "Close" is reported as "Close_BACK".
				GameObject.Find("GuiCam/Menu/Back").GetComponent<CGuiBackButton>().AbbendBackByHwEvent = true;

				BackKey();

				Assert.Equal(new[] { "released Close_BACK" }, logic.Events);
			}
		}
	}
}
