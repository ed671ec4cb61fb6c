/*
 * Tests the CPopupObjectBase state machine, which Update(dt) steps through fading states while it
 * enables or disables a root CGuiElement. A nested subclass records each fade hook so the tests
 * can check the hook order. Activating for a different target passes through a fade out before
 * fading in, while the same target again keeps the faded-in state.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class PopupTests
	{
		class CTestPopup : CPopupObjectBase
		{
			public readonly List<string> Hooks = new List<string>();
			public CTestPopup(CGuiElement _Root) : base(_Root) { }
			protected override void OnFadeInStart() { Hooks.Add("in start"); }
			protected override void OnFadeInEnd() { Hooks.Add("in end"); }
			protected override void OnFadeOutStart() { Hooks.Add("out start"); }
			protected override void OnFadeOutDone() { Hooks.Add("out done"); }
		}

		static CTestPopup NewPopup()
		{
			CGuiElement root = new GameObject("Popup").AddComponent<CGuiElement>();
			// The root starts disabled and hidden, so the fade in has to switch both on.
			root.Enabled = false;
			root.RenderActive = false;
			return new CTestPopup(root);
		}

		[Fact]
		public void ActivateFadesTheRootInAndDeactivateFadesItOut()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CTestPopup popup = NewPopup();
				object target = new object();

				// a first target counts as a new one, so the panel passes through a fade out
				popup.Activate(target);
				popup.Update(0.1f);
				Assert.Equal(CPopupObjectBase.EState.FADE_IN_START, popup.m_eState);
				popup.Update(0.1f);
				// The second update turns the root on for rendering and input.
				Assert.True(popup.PopupRoot.Enabled);
				Assert.True(popup.PopupRoot.RenderActive);
				popup.Update(0.1f);
				Assert.Equal(CPopupObjectBase.EState.FADE_IN, popup.m_eState);
				popup.Update(0.1f);
				Assert.Equal(CPopupObjectBase.EState.FADED_IN, popup.m_eState);
				// Four updates of 0.1 reach FADED_IN with the fade value at exactly 1.
				Assert.Equal(1.0f, popup.m_fFadeValue);

				popup.Deactivate();
				popup.Update(0.1f);
				// Two updates after Deactivate, the popup is FADED_OUT and the root is switched
				// off again.
				popup.Update(0.1f);
				Assert.Equal(CPopupObjectBase.EState.FADED_OUT, popup.m_eState);
				Assert.False(popup.PopupRoot.Enabled);
				Assert.False(popup.PopupRoot.RenderActive);
				Assert.Equal(new[] { "out start", "out done", "in start", "in end", "out start", "out done" }, popup.Hooks);
			}
		}

		[Fact]
		public void ActivatingForAnotherTargetFadesOutAndInAgain()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				CTestPopup popup = NewPopup();
				object first = new object();
				popup.Activate(first);
				for (int i = 0; i < 5; i++)
				{
					popup.Update(0.1f);
				}
				popup.Hooks.Clear();

				popup.Activate(first);
				// Activating again for the current target changes nothing, and the state is still
				// FADED_IN right away.
				Assert.Equal(CPopupObjectBase.EState.FADED_IN, popup.m_eState);

				// A different target triggers a full fade out and fade in, which is visible in the
				// hooks after five updates.
				popup.Activate(new object());
				for (int i = 0; i < 5; i++)
				{
					popup.Update(0.1f);
				}
				Assert.Equal(new[] { "out start", "out done", "in start", "in end" }, popup.Hooks);
				Assert.Equal(CPopupObjectBase.EState.FADED_IN, popup.m_eState);
			}
		}
	}
}
