/*
 * Checks that an in-scene effect switches its visual object on or off only when its enabled state
 * actually changes, so repeated assignments of the same value leave the visual as it is.
 */
using UnityEngine;
using Xunit;

namespace LanviViaTests
{
	public class InsceneEffectTests
	{
		public InsceneEffectTests()
		{
			EngineHost.Reset();
		}

		[Fact]
		public void TheEffectStartsAndStopsOnlyWhenItsStateChanges()
		{
			GameObject effectObject = new GameObject("Effect");
			GameObject vis = new GameObject("Vis");
			vis.transform.parent = effectObject.transform;
			CInsceneEffectController controller = effectObject.AddComponent<CInsceneEffectController>();
			controller.m_EffectVis = vis;
			// The visual starts inactive, so the first assertion shows that enabling the effect is
			// what switched it on.
			vis.SetActive(false);

			CInsceneEffect effect = new CInsceneEffect();
			effect.Object = controller;
			effect.SystemEnabled = true;
			effect.Enabled = true;
			Assert.True(vis.activeSelf);

			// Set again every frame, as the quest controller does: the effect is not restarted.
			vis.SetActive(false);
			effect.Enabled = true;
			Assert.False(vis.activeSelf);

			vis.SetActive(true);
			effect.Enabled = false;
			Assert.False(vis.activeSelf);
			// Disabling switches off both the visual and the controller's own object.
			Assert.False(effectObject.activeSelf);
		}
	}
}
