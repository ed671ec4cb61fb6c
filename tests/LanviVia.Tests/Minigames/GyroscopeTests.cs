using System;
using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// Tilt driving (ids 4, 14): the car on the rolling ground is steered by tilting the device;
	/// stones come along the road. mg04 has stones 6 wide (the middle ones block the centre, the
	/// side ones the edges), mg14 stones 14 wide that block the whole road.
	/// </summary>
	public class GyroscopeTests
	{
		static Transform Driver
		{
			get { return GameObject.Find("Driver").transform; }
		}

		/// <summary>
		/// The body of the nearest stone still to come (coming towards the car along z), or null.
		/// </summary>
		static Transform NextStone()
		{
			Transform next = null;
			foreach (CObstacleEntity stone in UnityEngine.Object.FindObjectsOfType<CObstacleEntity>())
			{
				Transform body = stone.transform.GetChild(0);
				if (body.gameObject.activeInHierarchy && body.position.z > -1.2f && (next == null || body.position.z < next.position.z))
				{
					next = body;
				}
			}
			return next;
		}

		/// <summary>
		/// Tilts the device each frame to bring the car to the x that _Target picks for the next
		/// stone, as long as the drive lasts; returns the frames played.
		/// </summary>
		static int Drive(MinigameWorld _Mg, Func<Transform, float> _Target, int _MaxFrames = 1500)
		{
			int frames = 0;
			while (_Mg.State == State.MG_PLAY && frames++ < _MaxFrames)
			{
				Transform stone = NextStone();
				float target = stone == null ? 0f : _Target(stone);
				_Mg.Tilt(new Vector3(-0.3f * Mathf.Clamp((target - Driver.position.x) / 3f, -1f, 1f), 0, -1));
				_Mg.Frames(1);
			}
			return frames;
		}

		/// <summary>
		/// The car's roll, in degrees either way.
		/// </summary>
		static float Roll
		{
			get { float z = Driver.localEulerAngles.z; return Math.Abs(z > 180f ? z - 360f : z); }
		}

		static CGuiElement[] FailIcons
		{
			get { return UnityEngine.Object.FindObjectOfType<CGuiFailCount>().m_Fails; }
		}

		static CGyroscopGameCtrl Ctrl
		{
			get { return UnityEngine.Object.FindObjectOfType<CGyroscopGameCtrl>(); }
		}

		[Fact]
		public void TiltingPastTheStonesFor40SecondsWins()
		{
			using (MinigameWorld mg = new MinigameWorld(4, true))
			{
				Assert.IsType<CHudMinigame_Gyroscope>(mg.Hud);
				// the screen stays on while the game runs, and goes back to its setting after
				Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
				// around a middle stone to the far side, between side stones in the middle
				int frames = Drive(mg, _Stone => Mathf.Abs(_Stone.position.x) < 4f ? -Mathf.Sign(_Stone.position.x) * 8f : 0f);
				Assert.Equal(State.MG_WIN, mg.State);
				Assert.InRange(frames * MinigameWorld.FRAME, 39.9f, 40.2f);
				Assert.Equal(0u, Ctrl.GetNumCollisions);
				Assert.All(FailIcons, _Fail => Assert.False(_Fail.RenderActive));
				Assert.Equal(1f, mg.Find("Progress/Bar").transform.localScale.y, 3);
				mg.RunUntilState(State.MG_WIN_POPUP);
				mg.Click("Btn_Next");
				mg.RunUntil(() => mg.World.IsRunning("Scn_GuiMain"));
				Assert.Equal(-2, Screen.sleepTimeout);
			}
		}

		[Fact]
		public void SteeringIntoTheStonesLosesOnTheThirdHit()
		{
			using (MinigameWorld mg = new MinigameWorld(4))
			{
				Drive(mg, _Stone => _Stone.position.x);
				Assert.Equal(State.MG_LOOSE, mg.State);
				Assert.Equal(3u, Ctrl.GetNumCollisions);
				Assert.All(FailIcons, _Fail => Assert.True(_Fail.RenderActive));
				mg.RunUntilState(State.MG_LOOSE_POPUP);
				mg.Click("Btn_BackToGame");
				mg.RunUntil(() => mg.World.IsRunning("Scn_GuiMain"));
			}
		}

		/// <summary>
		/// mg14 drives at 60 (its drive time stays 40 s): the jolt of a hit fades at the drive
		/// speed, 20 degrees in a third of a second, and the third hit stops the car 0.75 s later.
		/// </summary>
		[Fact]
		public void EachHitJoltsTheCarUntilTheThirdEndsTheDrive()
		{
			using (MinigameWorld mg = new MinigameWorld(14))
			{
				mg.RunUntil(() => Ctrl.GetNumCollisions == 1);
				Assert.InRange(Roll, 15f, 20f);
				mg.Frames(10);
				Assert.Equal(0f, Roll);
				mg.RunUntil(() => Ctrl.GetNumCollisions == 3);
				mg.Seconds(0.7f);
				Assert.Equal(State.MG_PLAY, mg.State);
				mg.Seconds(0.1f);
				Assert.Equal(State.MG_LOOSE, mg.State);
			}
		}

		[Fact]
		public void HelpAfterThreeLossesRestartsWithTheStonesShownAhead()
		{
			using (MinigameWorld mg = new MinigameWorld(14))
			{
				for (int lost = 1; lost < 3; lost++)
				{
					mg.RunUntilState(State.MG_LOOSE_POPUP);
					mg.Click("Btn_Restart");
					mg.StartPlay();
					Assert.All(UnityEngine.Object.FindObjectsOfType<CObstacleEntity>(), _Stone => Assert.False(_Stone.m_bUsePreview));
				}
				mg.RunUntilState(State.MG_LOOSE_POPUP);
				mg.Frames(8);
				mg.Click("Btn_Help");
				mg.StartPlay();
				Assert.All(UnityEngine.Object.FindObjectsOfType<CObstacleEntity>(), _Stone => Assert.True(_Stone.m_bUsePreview));
				Assert.True(Ctrl.IsDriving);
			}
		}
	}
}
