/*
 * Tests that an exception thrown from a logic's OnUpdate opens a CLogicShowError screen as the
 * single exclusive logic. While that screen is up, other logics stop updating and AddLogic returns
 * null. A mouse press and release (Fire1) closes the screen and destroys its GUI. On a screen
 * opened with the fatal flag, a new press requests quit instead.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class ErrorScreenTests
	{
		class CThrowingLogic : CLogic
		{
			public int m_Updates;
			public override void OnUpdate()
			{
				m_Updates++;
				// Throws on the second update only, so the logic runs normally for one frame
				// first.
				if (m_Updates == 2)
				{
					throw new InvalidOperationException("broken logic");
				}
			}
		}

		class COtherLogic : CLogic
		{
		}

		[Fact]
		public void AnExceptionInALogicOpensTheErrorScreenAndFire1ClosesIt()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				new GameObject("Font").AddComponent<tk2dFontData>();
				CThrowingLogic logic = CLogicManager.Instance.AddLogic<CThrowingLogic>();
				EngineHost.Frames(2);

				// Gives the error screen time to be added and its text box to be filled with the
				// exception message.
				EngineHost.Frames(2);
				CLogicShowError error = CLogicManager.Instance.GetLogic<CLogicShowError>();
				Assert.NotNull(error);
				Assert.Equal(1, CLogicManager.Instance.NumExclusiveLogics);
				Assert.Contains("broken logic", GameObject.Find("GuiScreen/GuiNull/GuiTextBox").GetComponent<CGuiTextBox>().Text);
				int updates = logic.m_Updates;
				EngineHost.Frames(3);
				// The update counter is frozen while the error screen is exclusive.
				Assert.Equal(updates, logic.m_Updates);
				// AddLogic refuses new logics while the error screen is open.
				Assert.Null(CLogicManager.Instance.AddLogic<COtherLogic>());

				// Each Pointer.Button call runs one frame, so this is a press frame followed by a
				// release frame.
				Pointer.Button(true);
				Pointer.Button(false);
				EngineHost.Frames(2);

				Assert.Null(CLogicManager.Instance.GetLogic<CLogicShowError>());
				Assert.Null(GameObject.Find("GuiScreen"));
				Assert.NotNull(CLogicManager.Instance.AddLogic<COtherLogic>());
				Assert.False(EngineHost.QuitRequested);
			}
		}

		[Fact]
		public void Fire1OnAFatalErrorScreenQuits()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				// the press that is still held when the screen opens doesn't close it
				Pointer.Button(true);
				CLogicManager.Instance.AddLogicExclusive<CLogicShowError>(new CLogicShowErrorParams("fatal", true));
				EngineHost.Frames(2);
				Assert.False(EngineHost.QuitRequested);

				// The held press is released first, so the press that follows is a fresh one, and
				// that press triggers the quit.
				Pointer.Button(false);
				Pointer.Button(true);

				Assert.True(EngineHost.QuitRequested);
				// The fatal screen remains after the quit request.
				Assert.NotNull(CLogicManager.Instance.GetLogic<CLogicShowError>());
			}
		}
	}
}
