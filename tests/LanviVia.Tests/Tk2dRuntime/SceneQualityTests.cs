/*
 * Checks that a device measured at 12 fps gets its scene effects scaled by priority. A scene with
 * one low, one normal and one high priority particle effect is loaded, and the quality test runs
 * over 65 slow frames. The test then expects the low effect to be switched off and the other two
 * to emit less.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class SceneQualityTests
	{
		[Fact]
		public void ALowMeasuredFrameRateScalesTheSceneEffectsByPriority()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				// CSceneControl.Start registers only when CSceneManager.Instance is set, so the
				// manager is added before the scene.
				CSceneManager scenes = world.AddManager<CSceneManager>();
				GameObject root = EngineHost.LoadObjectDescription(
					"{\"name\":\"Scene\",\"components\":[{\"type\":\"CSceneControl\",\"m_LowPrioEffects\":[\"@Scene/Low\"],\"m_NormalPrioEffects\":[\"@Scene/Normal\"],\"m_HighPrioEffects\":[\"@Scene/High\"]}]," +
					"\"children\":[{\"name\":\"Low\",\"components\":[{\"type\":\"ParticleSystem\",\"emissionRate\":10}]}," +
					"{\"name\":\"Normal\",\"components\":[{\"type\":\"ParticleSystem\",\"emissionRate\":10}]}," +
					"{\"name\":\"High\",\"components\":[{\"type\":\"ParticleSystem\",\"emissionRate\":10}]}]}");
				// One frame runs CSceneControl.Start, which hands the control to the manager.
				EngineHost.Frame(1f / 12f);
				Assert.Same(root.GetComponent<CSceneControl>(), scenes.SceneControl);

				// 12 fps against the reference 30 gives index 0.4, below the minimum
				scenes.StartDeviceQualityTest();
				EngineHost.Frames(65, 1f / 12f);

				Assert.Equal(0.4f, scenes.CustomPerformanceIndex, 2);
				Assert.False(root.transform.FindChild("Low").gameObject.activeSelf);
				Assert.Equal(3.3f, root.transform.FindChild("Normal").GetComponent<ParticleSystem>().emission.rate.constantMax, 2);
				Assert.Equal(5.0f, root.transform.FindChild("High").GetComponent<ParticleSystem>().emission.rate.constantMax, 2);
			}
		}
	}
}
