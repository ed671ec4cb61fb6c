using System;
using System.Collections.Generic;
using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// Laundry click: id 7 throws the laundry across the game camera (BALL; mg07 scene, tapped on
	/// its colliders), id 11 spins it on a drum wheel above the HUD whose lower rim passes the
	/// screen (DRUM; mg11 prefab, "shirt" buttons). Ten lamps to light, three errors allowed.
	/// </summary>
	public class ClickTests
	{
		static Vector3 ScreenOf(CCloth _Cloth)
		{
			CGuiButton button = _Cloth.GetComponent<CGuiButton>();
			Camera cam = button != null ? button.GetScreen().GuiCamera : GameObject.Find("cam_mg").GetComponent<Camera>();
			return cam.WorldToScreenPoint(_Cloth.transform.position);
		}

		/// <summary>
		/// The screen points of the laundry of that kind flying in view (away from the HUD's
		/// buttons) with no other piece near it.
		/// </summary>
		static List<Vector3> InView(bool _Clean)
		{
			List<Vector3> all = new List<Vector3>(), found = new List<Vector3>();
			List<bool> clean = new List<bool>();
			foreach (CCloth cloth in UnityEngine.Object.FindObjectsOfType<CCloth>())
			{
				Vector3 p = ScreenOf(cloth);
				if (p.x > 100 && p.x < Screen.width - 100 && p.y > 110 && p.y < Screen.height - 110)
				{
					all.Add(p);
					clean.Add(cloth.positiv);
				}
			}
			for (int i = 0; i < all.Count; i++)
			{
				if (clean[i] == _Clean && all.TrueForAll(_Other => _Other == all[i] || new Vector2(_Other.x - all[i].x, _Other.y - all[i].y).magnitude > 130f))
				{
					found.Add(all[i]);
				}
			}
			return found;
		}

		/// <summary>
		/// Taps laundry of that kind as it comes into view, _Taps times or until the round ends.
		/// </summary>
		static void TapLaundry(MinigameWorld _Mg, bool _Clean, int _Taps = 99)
		{
			for (int frames = 0; _Taps > 0 && _Mg.State == State.MG_PLAY && frames < 5400; frames++)
			{
				List<Vector3> found = InView(_Clean);
				if (found.Count > 0)
				{
					_Mg.Tap(found[0]);
					_Taps--;
				}
				_Mg.Frames(1);
			}
		}

		/// <summary>
		/// The fastest lane over two seconds of play: degrees per second on the drum, units per
		/// second in the air (a piece that comes or goes jumps and is not counted).
		/// </summary>
		static float LaneSpeed(MinigameWorld _Mg)
		{
			Func<CCloth, float> at = _Cloth => _Cloth.GetComponent<CGuiButton>() != null ? _Cloth.transform.parent.localEulerAngles.z : _Cloth.transform.position.x;
			float fastest = 0f;
			for (int frame = 0; frame < 60; frame++)
			{
				CCloth[] all = UnityEngine.Object.FindObjectsOfType<CCloth>();
				float[] before = Array.ConvertAll(all, _Cloth => at(_Cloth));
				_Mg.Frames(1);
				for (int i = 0; i < all.Length; i++)
				{
					float step = Math.Abs(at(all[i]) - before[i]);
					fastest = step < 5f ? Math.Max(fastest, step / MinigameWorld.FRAME) : fastest;
				}
			}
			return fastest;
		}

		static CGuiLampDisplay Lamps
		{
			get { return UnityEngine.Object.FindObjectOfType<CGuiLampDisplay>(); }
		}

		[Fact]
		public void TappingCleanLaundryInFlightLightsTheLampsAndWins()
		{
			using (MinigameWorld mg = new MinigameWorld(7, true))
			{
				Assert.IsType<CHudMinigame_Click>(mg.Hud);
				// 150 s to play in the air, shown as minutes and seconds
				Transform time = mg.Find("mg07ui(Clone)/Time").transform;
				string shown = string.Concat(Array.ConvertAll(new[] { 0, 1, 3, 4 }, _Child => time.GetChild(_Child).GetComponent<tk2dTextMesh>().text));
				Assert.Contains(shown, new[] { "0229", "0230" });
				TapLaundry(mg, true);
				Assert.Equal(State.MG_WIN, mg.State);
				Assert.Equal(10u, Lamps.SuccessCount);
				mg.RunUntilState(State.MG_WIN_POPUP);
				mg.Click("Btn_Next");
				mg.RunUntil(() => mg.World.IsRunning("Scn_GuiMain"));
			}
		}

		[Fact]
		public void ThreeWrongTapsOnTheDrumLose()
		{
			using (MinigameWorld mg = new MinigameWorld(11))
			{
				TapLaundry(mg, false, 2);
				Assert.Equal(State.MG_PLAY, mg.State);
				TapLaundry(mg, false, 1);
				Assert.Equal(State.MG_LOOSE, mg.State);
				Assert.Equal(0u, Lamps.SuccessCount);
			}
		}

		[Fact]
		public void CleanLaundrySpeedsTheDrumUpAndTimeRunningOutLoses()
		{
			using (MinigameWorld mg = new MinigameWorld(11))
			{
				float start = Time.time;
				mg.Seconds(2f);
				Assert.InRange(LaneSpeed(mg), 75.5f, 76.5f);
				TapLaundry(mg, true, 1);
				Assert.Equal(1u, Lamps.SuccessCount);
				Assert.InRange(LaneSpeed(mg), 77.9f, 78.9f);
				mg.RunUntilState(State.MG_LOOSE, 5400);
				Assert.InRange(Time.time - start, 179.9f, 180.1f);
			}
		}

		/// <summary>
		/// Help (on the third loss) restarts with the lanes at two thirds of their speed; a plain
		/// restart after that brings them back to full speed.
		/// </summary>
		[Fact]
		public void HelpSlowsTheLanesUntilAPlainRestart()
		{
			using (MinigameWorld mg = new MinigameWorld(7))
			{
				for (int lost = 1; lost <= 3; lost++)
				{
					TapLaundry(mg, false, 3);
					mg.RunUntilState(State.MG_LOOSE_POPUP);
					if (lost < 3)
					{
						mg.Click("Btn_Restart");
						mg.StartPlay();
					}
				}
				mg.Frames(8);
				mg.Click("Btn_Help");
				mg.StartPlay();
				mg.Seconds(2.5f);
				Assert.InRange(LaneSpeed(mg), 4.6f, 4.7f);
				TapLaundry(mg, false, 3);
				mg.RunUntilState(State.MG_LOOSE_POPUP);
				mg.Click("Btn_Restart");
				mg.StartPlay();
				mg.Seconds(2.5f);
				Assert.InRange(LaneSpeed(mg), 6.9f, 7.1f);
			}
		}
	}
}
