/*
 * Opens the game's dialog components on a GUI screen through a recording GUI logic and checks
 * their text, sounds, cherry display and the events they dispatch for button clicks and the Escape
 * key. Open writes the sounds and the Scn_Dlg scene, adds CRecGuiLogic, runs three frames and
 * attaches a CEventRecorder, so each test starts with a laid-out dialog and an empty event list.
 * Click and Back drive input through Pointer and InputDevice, and texts come from Kit.Texts, which
 * the using block removes again.
 */
using Tk2dRuntimeTests;
using UnityEngine;
using Xunit;

namespace ComponentTests
{
	public class DialogTests
	{
		/// <summary>
		/// Prefix of the '@' hierarchy paths the dialog's fields use to reach its children under
		/// the screen's camera and menu.
		/// </summary>
		const string P = "@GuiCam/Menu/Dlg/";

		/// <summary>
		/// A screen holding the dialog "Dlg" of the given wrapper with a text "DlgText" and buttons
		/// "Yes" (left below) and "No" (right below), opened by a GUI logic as a menu would.
		/// </summary>
		static CEventRecorder Open(Tk2dWorld _World, string _Wrapper, string _Fields, params string[] _More)
		{
			_World.StartFramework();
			_World.WriteSound("sfx_me_popup_info", AudioCategory.SoundEffects, 1f);
			_World.WriteSound("sfx_no", AudioCategory.SoundEffects, 1f);
			// Text and both buttons fill slots 0 to 2 and extra children follow from index 3; only
			// the No button gets sfx_no, so the tests read that sound to tell whether the No
			// button fired.
			string[] children = new string[3 + _More.Length];
			children[0] = "{'name':'DlgText','components':[{'type':'CGuiTextComponent'}]}";
			children[1] = GuiScenes.Button("Yes", -150, -150);
			children[2] = GuiScenes.Button("No", 150, -150, "'m_SfxPress':'sfx_no'");
			_More.CopyTo(children, 3);
			_World.WriteScene("Scn_Dlg", GuiScenes.Screen("Scn_Dlg", GuiScenes.Element(_Wrapper, "Dlg", 0, 0, _Fields, children)).Replace('\'', '"'));
			// Set before AddLogic, which creates the logic that is to open this scene.
			CRecGuiLogic.s_Scene = "Scn_Dlg";
			CLogicManager.Instance.AddLogic<CRecGuiLogic>();
			EngineHost.Frames(3);
			CEventRecorder recorder = new CEventRecorder();
			GameObject.Find("GuiCam/Menu/Dlg").GetComponent<CSuMDialogBase>().AddDralaviaEventListener(recorder);
			return recorder;
		}

		/// <summary>
		/// Press and release at the same spot make a full click on whatever element lies at that
		/// GUI coordinate; no frame runs between them.
		/// </summary>
		static void Click(float _X, float _Y)
		{
			Pointer.MoveTo(GuiScenes.ScreenPos(_X, _Y));
			Pointer.Button(true);
			Pointer.Button(false);
		}

		/// <summary>
		/// Escape is held for one 0.1 s frame and released for another, so both the press and the
		/// release are seen.
		/// </summary>
		static void Back()
		{
			InputDevice.SetKey(KeyCode.Escape, true);
			EngineHost.Frame(0.1f);
			InputDevice.SetKey(KeyCode.Escape, false);
			EngineHost.Frame(0.1f);
		}

		[Fact]
		public void YesNoDialogOpensWithItsSoundShowsCherriesAndAnswers()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			using (Kit.Texts(world, "1201", "Overwrite?", "Überschreiben?"))
			{
				CEventRecorder recorder = Open(world, "WrapperCSuMYesNoDialog",
					"'m_YesButton':'" + P + "Yes','m_NoButton':'" + P + "No','m_CherryGroup':'" + P + "Cherry','m_CherryText':'" + P + "Cherry/Count'",
					"{'name':'Cherry','components':[{'type':'CGuiElement'}],'children':[{'name':'Count','components':[{'type':'CGuiTextComponent'}]}]}");
				MelveLio.CSuMYesNoDialog dialog = GameObject.Find("GuiCam/Menu/Dlg").GetComponent<MelveLio.CSuMYesNoDialog>();
				CGuiElement cherry = GameObject.Find("GuiCam/Menu/Dlg/Cherry").GetComponent<CGuiElement>();
				// Start has hidden it
				Assert.True(dialog.IsStarted);
				Assert.False(dialog.Enabled || dialog.RenderActive);

				dialog.SetText(1201);
				dialog.ShowCherry(3, 5);
				dialog.Show();
				EngineHost.Frame(0.1f);
				Assert.True(CAudioManager.Instance.IsPlaying("sfx_me_popup_info"));
				Assert.True(dialog.Enabled && dialog.RenderActive);
				Assert.Equal("Overwrite?", GameObject.Find("GuiCam/Menu/Dlg/DlgText").GetComponent<CGuiTextComponent>().Text);
				Assert.Equal("3/5", GameObject.Find("GuiCam/Menu/Dlg/Cherry/Count").GetComponent<CGuiTextComponent>().Text);
				Assert.True(cherry.Enabled && cherry.RenderActive);

				// Yes then No each dispatch an answer; the next press starts on Yes but is
				// released at (400,300), off the button, and adds no event.
				Click(-150, -150);
				Click(150, -150);
				// a release away from the button answers nothing
				Pointer.MoveTo(GuiScenes.ScreenPos(-150, -150));
				Pointer.Button(true);
				Pointer.MoveTo(GuiScenes.ScreenPos(400, 300));
				Pointer.Button(false);
				// Twelve 0.1 s frames let the No click's sound end, so sfx_no playing after Back
				// can only come from the Escape key.
				EngineHost.Frames(12, 0.1f);
				Assert.False(CAudioManager.Instance.IsPlaying("sfx_no"));
				Back();
				Assert.True(CAudioManager.Instance.IsPlaying("sfx_no"));
				dialog.Hide();
				// Opened, Yes, No from the click, No again from Escape, then closed from Hide:
				// Escape answers No.
				Assert.Equal(new[] { CSuMDialogBase.EVENT_DIALOG_OPENED, MelveLio.CSuMYesNoDialog.EVENT_ANSWER_YES, MelveLio.CSuMYesNoDialog.EVENT_ANSWER_NO,
					MelveLio.CSuMYesNoDialog.EVENT_ANSWER_NO, CSuMDialogBase.EVENT_DIALOG_CLOSED }, recorder.Events);
				// Hide also hides the cherry group that ShowCherry had shown.
				Assert.False(cherry.Enabled || cherry.RenderActive);
			}
		}

		[Fact]
		public void OkDialogAnswersOkOnItsButtonAndOnBack()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			using (Kit.Texts(world, "1201", "Overwrite?", "Überschreiben?"))
			{
				// The OK field points at the No button, so an OK press plays sfx_no, while the Yes
				// button at (-150,-150) has no role here.
				CEventRecorder recorder = Open(world, "WrapperCSuMOkDialog", "'m_OkButton':'" + P + "No'");
				MelveLio.CSuMOkDialog dialog = GameObject.Find("GuiCam/Menu/Dlg").GetComponent<MelveLio.CSuMOkDialog>();
				dialog.SetTextAsString("Saved");
				dialog.Show();
				EngineHost.Frame(0.1f);
				Assert.Equal("Saved", GameObject.Find("GuiCam/Menu/Dlg/DlgText").GetComponent<CGuiTextComponent>().Text);

				Click(-150, -150);
				Click(150, -150);
				EngineHost.Frames(12, 0.1f);
				Assert.False(CAudioManager.Instance.IsPlaying("sfx_no"));
				Back();
				// The Yes click adds nothing; the OK click and Escape each give EVENT_ANSWER_OK,
				// and no close event appears because Hide is never called.
				Assert.Equal(new[] { CSuMDialogBase.EVENT_DIALOG_OPENED, MelveLio.CSuMOkDialog.EVENT_ANSWER_OK, MelveLio.CSuMOkDialog.EVENT_ANSWER_OK }, recorder.Events);
				Assert.True(CAudioManager.Instance.IsPlaying("sfx_no"));
			}
		}

		[Fact]
		public void LoadingDialogShowsItsText()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			using (Kit.Texts(world, "1201", "Overwrite?", "Überschreiben?"))
			{
				Open(world, "WrapperCSuMLoadingDialog", "");
				MelveLio.CSuMLoadingDialog dialog = GameObject.Find("GuiCam/Menu/Dlg").GetComponent<MelveLio.CSuMLoadingDialog>();
				// The language is switched before SetText, so id 1201 resolves to its German
				// entry.
				CSingleton<CDralaviaLocaManager>.GetInstance().Language = "ger";
				dialog.SetText(1201);
				Assert.Equal("Überschreiben?", GameObject.Find("GuiCam/Menu/Dlg/DlgText").GetComponent<CGuiTextComponent>().Text);
			}
		}
	}
}
