/*
 * Tests of the CUnityUtils helpers: finding objects and setting layers in a hierarchy, normalising
 * touch positions, flipping a hierarchy vertically, ballistic trajectory maths, the launch angle
 * and power search, and centring sprites. Tests that build objects or feed input run inside a
 * Tk2dWorld, a fresh engine with a 1024x768 screen that is reset when disposed. The trajectory and
 * launch tests need no world because they only compute numbers.
 */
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

				Assert.Same(root, CUnityUtils.FindGameObject(root, "Root"));
				// The tagged Target sits under A, while the untagged one is Root's later child.
				// Getting "Player" shows the search goes down A before it reaches Root's next
				// child.
				Assert.Equal("Player", CUnityUtils.FindGameObject(root, "Target").tag);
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
				Assert.Equal(20, CUnityUtils.FindGameObject(root, "B").layer);
			}
		}

		[Fact]
		public void TouchPositionsAreNormalizedToTheScreen()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				InputDevice.Touches.Add(new Touch { position = new Vector2(256, 576) });
				// One frame is needed for the added touch to be read in. Normalised, 256/1024
				// gives 0.25 and 576/768 gives 0.75.
				EngineHost.Frame(0.1f);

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

				Assert.Equal(new Vector3(0, -5, 0), above.localPosition);
				// The flip mirrors the sprite's own scale as well as the child's position.
				Assert.Equal(-1, above.GetComponent<tk2dSprite>().scale.y);
			}
		}

		[Fact]
		public void TheTrajectoryXForAHeightIsAnXPosition()
		{
			// thrown straight up from x 100: every point of the flight has x 100
			float x = CUnityUtils.GetTrajectoryXPosition(0, new Vector3(100, 0, 0), new Vector3(0, 10, 0), 10, 1, Vector2.zero);

			Assert.Equal(100, x);
			// v (10,10), g 10: y 3.75 at the flight times 0.5 and 1.5, whatever the speed factor
			Assert.Equal(15, CUnityUtils.GetTrajectoryXPosition(3.75f, Vector3.zero, new Vector3(10, 10, 0), 10, 2, Vector2.zero), 3);
			// speed 10 at 30 degrees, g 10: the apex lies 10*10*0.25/20 above the start
			Assert.Equal(1.25f, CUnityUtils.GetTrajectoryYMax(Vector3.zero, new Vector3(8.66f, 5, 0), 30, 10, 1, Vector2.zero), 2);
		}

		[Fact]
		public void TheLaunchSearchFailsWhenNoAngleNeedsAPowerInRange()
		{
			float angle, power;
			// 10 across under gravity 10: about 10 of power at 40 degrees
			Assert.True(CUnityUtils.GetSpeedAndAngle(new Vector2(10, 0), 40, 50, 10, 0, 20, 1, new Vector2(0, -10), out angle, out power));
			Assert.Equal(40, angle, 3);
			Assert.InRange(power, 9.9f, 10.2f);

			// The only change from the call above is 20 becoming 5, below the power of about 10
			// that is needed. The search fails and leaves both outputs at 0.
			Assert.False(CUnityUtils.GetSpeedAndAngle(new Vector2(10, 0), 40, 50, 10, 0, 5, 1, new Vector2(0, -10), out angle, out power));
			Assert.Equal(0, angle);
			Assert.Equal(0, power);
		}

		[Fact]
		public void CenteringSpritesWithNoCenterLeavesThePosition()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				GameObject root = EngineHost.LoadObjectDescription(
					"{\"name\":\"Root\",\"position\":[5,0,0],\"children\":[{\"name\":\"S\",\"components\":[{\"type\":\"tk2dSprite\"}]}]}");

				// The child sprite gives no centre, so the root's x of 5 must stay unchanged.
				CUnityUtils.SetSpriteGameObjectCenterPosition(root);

				Assert.Equal(new Vector3(5, 0, 0), root.transform.localPosition);
			}
		}
	}
}
