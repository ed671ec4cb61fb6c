/*
 * Tests CEffectControl, built from a JSON object description that holds two non-looping particle
 * templates. Starting an effect shows an active "(Clone)" copy of a template under the effect
 * object, and the test follows each clone by frame time until it is gone.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class EffectTests
	{
		/// <summary>
		/// Counts only direct children with exactly this name that are active themselves, so
		/// inactive templates and deactivated clones are not counted.
		/// </summary>
		static int Clones(Transform _Parent, string _Name)
		{
			int count = 0;
			for (int i = 0; i < _Parent.childCount; i++)
			{
				if (_Parent.GetChild(i).name == _Name && _Parent.GetChild(i).gameObject.activeSelf)
				{
					count++;
				}
			}
			return count;
		}

		[Fact]
		public void StartEffectShowsACloneOfTheTemplateThatRemovesItselfAfterItsLifetime()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject fx = EngineHost.LoadObjectDescription(
					"{\"name\":\"Fx\",\"components\":[{\"type\":\"CEffectControl\",\"EffectObjects\":[\"@Fx/Spark\",\"@Fx/Smoke\"]}]," +
					"\"children\":[{\"name\":\"Spark\",\"components\":[{\"type\":\"ParticleSystem\",\"duration\":1,\"startLifetime\":0.5,\"loop\":false}]}," +
					"{\"name\":\"Smoke\",\"components\":[{\"type\":\"ParticleSystem\",\"duration\":2,\"startLifetime\":1,\"loop\":false}]}]}");
				EngineHost.Frame(0.1f);
				// The template stays inactive after a frame, so anything counted later comes from
				// a clone.
				Assert.False(fx.transform.FindChild("Spark").gameObject.activeSelf);

				fx.GetComponent<CEffectControl>().StartEffect(0);
				fx.GetComponent<CEffectControl>().StartEffect(9);
				// After both StartEffect calls, each template has exactly one active clone.
				Assert.Equal(1, Clones(fx.transform, "Spark(Clone)"));
				Assert.Equal(1, Clones(fx.transform, "Smoke(Clone)"));

				EngineHost.Frames(14, 0.1f);
				Assert.Equal(1, Clones(fx.transform, "Spark(Clone)"));
				// The spark clone is still there after 1.4 s and gone by 1.7 s, which brackets its
				// duration plus start lifetime (1 + 0.5). The smoke clone (2 + 1) is still present
				// at that point and gone by 3.2 s.
				EngineHost.Frames(3, 0.1f);
				Assert.Equal(0, Clones(fx.transform, "Spark(Clone)"));
				Assert.Equal(1, Clones(fx.transform, "Smoke(Clone)"));
				EngineHost.Frames(15, 0.1f);
				Assert.Equal(0, Clones(fx.transform, "Smoke(Clone)"));
			}
		}
	}
}
