using LanviVia;
using UnityEngine;
using Xunit;

namespace GameTests
{
	/// <summary>
	/// Taps and finger moves in quest 200's scene: the decoy triggers "Front" (z 1) and "Decoy"
	/// (z 5) lie on one spot, shown by the quest's item control task; they are no quest's.
	/// </summary>
	public class CursorTests
	{
		static readonly Vector3 Spot = new Vector3(200, -100, 5), Ground = new Vector3(0, -250, 5);

		static bool Shown(int _Uid) { return CBaseDataHandler.GetDataObjectByUIDOrNull<CSceneTrigger>(_Uid).Enabled; }

		[Fact]
		public void ATapHitsTheNearestTriggerWithTheHitSoundAndEmptyGroundWithTheOther()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(200);
				play.Tap(Spot);
				Assert.False(Shown(66));
				Assert.True(Shown(65));
				Assert.Equal(1, play.Played("sfx_sc_object_find"));
				Assert.Equal(0, play.Played("sfx_sc_no_object"));

				play.Tap(Ground);
				Assert.Equal(1, play.Played("sfx_sc_no_object"));
				Assert.True(Shown(65));
			}
		}

		/// <summary>
		/// A quick finger move that ends on a trigger is a drag, not a tap (CInputHelper compared
		/// the release with itself, so any release within the tap time hit).
		/// </summary>
		[Fact]
		public void AFingerMovedMoreThanTenPixelsHitsNothing()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(200);
				Vector3 end = PlayWorld.Screen(Spot);
				play.Finger(end + new Vector3(0, -60, 0), end + new Vector3(0, -30, 0), end);
				Assert.True(Shown(66));
				Assert.Equal(0, play.Played("sfx_sc_object_find") + play.Played("sfx_sc_no_object"));
			}
		}

		[Fact]
		public void OneFingerScrollsAndTwoFingersZoomTheLocationCamera()
		{
			using (PlayWorld play = new PlayWorld())
			{
				play.Continue(200);
				CScrollZoomCameraOrtho cam = CLocationManager.Instance.GetCurLocationCam();
				play.Finger(new Vector3(600, 384, 0), new Vector3(550, 384, 0), new Vector3(500, 384, 0));
				play.World.Frames(1);
				Assert.Equal(0.195f, cam.m_vCurScroll.x, 3);
				Assert.True(cam.transform.position.x > 0f);

				play.Touches(TouchPhase.Began, new Vector3(400, 384, 0), new Vector3(624, 384, 0));
				play.Touches(TouchPhase.Moved, new Vector3(350, 384, 0), new Vector3(674, 384, 0));
				play.Touches(TouchPhase.Ended, new Vector3(350, 384, 0), new Vector3(674, 384, 0));
				play.World.Frames(1);
				Assert.Equal(0.98f, cam.m_fCurZoom, 3);
				Assert.Equal(316.8f, cam.Camera.orthographicSize, 1);
			}
		}
	}
}
