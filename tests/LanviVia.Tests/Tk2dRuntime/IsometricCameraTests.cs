/*
 * Tests that CCamera2DIsometric turns the input manager's scroll delta by its own rotation and
 * moves its position target the opposite way over following frames. It also tests that the
 * isometric camera is what CCamera2D.Instance returns.
 */
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class IsometricCameraTests
	{
		[Fact]
		public void ScrollingMovesTheIsometricCameraAlongItsRotatedAxes()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				world.StartFramework();
				CInputManager.Instance.EnableScrolling = true;
				CCamera2DIsometric camera = CCamera2DIsometric.Instance;
				// A 90 degree turn about z maps a drag along screen x onto world y.
				camera.Rotation = new Vector3(0, 0, 90);

				InputDevice.Touches.Add(new Touch { position = new Vector2(512, 384) });
				Pointer.MoveTo(new Vector3(512, 384, 0));
				Pointer.Button(true);
				Pointer.MoveTo(new Vector3(614.4f, 384, 0));
				EngineHost.Frame(0.1f);

				// the drag of 46.08 along x, turned by 90 degrees, at ortho size 100
				Vector2 delta = camera.GetCurrentScrollDeltaWorldPosition();
				Assert.Equal(0, delta.x, 2);
				Assert.Equal(46.08f, delta.y, 2);

				EngineHost.Frames(30, 0.1f);
				Assert.Equal(0, camera.PositionTargetValue.x, 2);
				// Over 30 frames the target settles at the negated delta, and the transform
				// follows it to within 0.1.
				Assert.Equal(-46.08f, camera.PositionTargetValue.y, 2);
				Assert.Equal(-46.08f, camera.transform.position.y, 1);
				Assert.Same(camera, CCamera2D.Instance);
			}
		}
	}
}
