using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class UnityUtilsTests
	{
		[Fact]
		public void FindGameObjectSearchesDepthFirstFromTheParentItself()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = EngineHost.LoadObjectDescription(
					"{\"name\":\"Root\",\"children\":[{\"name\":\"A\",\"children\":[{\"name\":\"Target\",\"tag\":\"Player\"}]},{\"name\":\"Target\"}]}");

				// The search starts at the parent itself, so the parent's own name matches.
				Assert.Same(root, CUnityUtils.FindGameObject(root, "Root"));
				// Two objects are named Target. The tagged one sits under A, ahead of the later
				// sibling, so finding it shows a depth-first search.
				Assert.Equal("Player", CUnityUtils.FindGameObject(root, "Target").tag);
				// An unmatched name gives null.
				Assert.Null(CUnityUtils.FindGameObject(root, "Missing"));
			}
		}

		[Fact]
		public void SetLayerRecursiveSetsTheWholeHierarchy()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = EngineHost.LoadObjectDescription("{\"name\":\"Root\",\"children\":[{\"name\":\"A\",\"children\":[{\"name\":\"B\"}]}]}");

				CUnityUtils.SetLayerRecursive(root, 20);

				Assert.Equal(20, root.layer);
				// B is a grandchild, so this checks that the layer reaches below the first level.
				Assert.Equal(20, CUnityUtils.FindGameObject(root, "B").layer);
			}
		}

		[Fact]
		public void TouchPositionsAreNormalizedToTheScreen()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				InputDevice.Touches.Add(new Touch { position = new Vector2(256, 576) });
				EngineHost.Frame(0.1f);

				// 256 / 1024 = 0.25 and 576 / 768 = 0.75, which implies a 1024 x 768 test screen.
				Assert.Equal(new Vector3(0.25f, 0.75f, 0), CUnityUtils.GetTouchPosNormalized(0));
			}
		}

		[Fact]
		public void AVerticalFlipMirrorsChildrenOnTheYAxis()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = EngineHost.LoadObjectDescription(
					"{\"name\":\"Root\",\"children\":[{\"name\":\"Above\",\"position\":[0,5,0],\"components\":[{\"type\":\"tk2dSprite\"}]}]}");
				Transform above = root.transform.GetChild(0);

				CUnityUtils.FlipVerticalGameObject(root.transform);

				// The mirror flips the child's y position from 5 to -5 and sets its sprite scale y
				// to -1.
				Assert.Equal(new Vector3(0, -5, 0), above.localPosition);
				Assert.Equal(-1, above.GetComponent<tk2dSprite>().scale.y);
			}
		}

		[Fact]
		public void TheTrajectoryXForAHeightIsAnXPosition()
		{
			// thrown straight up from x 100: every point of the flight has x 100
			float x = CUnityUtils.GetTrajectoryXPosition(0, new Vector3(100, 0, 0), new Vector3(0, 10, 0), 10, 1, Vector2.zero);

			Assert.Equal(100, x);
		}
	}
}
