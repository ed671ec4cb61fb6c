using System.Collections.Generic;
using LanviVia;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	public class JumpUpTests
	{
		/// <summary>
		/// Minigame 10 or 20 up to its instructions. The HUD camera draws the GUI only, as a GUI
		/// camera does: the jump world lies on layer 8, seen by the game camera alone.
		/// </summary>
		static MinigameWorld Start(int _Id, bool _bFromMenu = false)
		{
			MinigameWorld mg = new MinigameWorld(_Id, _bFromMenu, false);
			Jumper = GameObject.Find("Jumper").transform;
			Cam = GameObject.Find("cam_mg").transform;
			mg.StartPlay();
			return mg;
		}

		static Transform Jumper, Cam;

		/// <summary>
		/// The platforms now placed, bottom up.
		/// </summary>
		static List<Transform> Platforms()
		{
			List<Transform> found = new List<Transform>();
			foreach (CJumpTrigger t in Object.FindObjectsOfType<CJumpTrigger>())
			{
				if (t.transform.parent == GameObject.Find("Players").transform)
				{
					found.Add(t.transform);
				}
			}
			found.Sort((a, b) => a.position.y.CompareTo(b.position.y));
			return found;
		}

		static void AssertGaps(float _Min, float _Max)
		{
			List<Transform> platforms = Platforms();
			Assert.True(platforms.Count > 2);
			for (int i = 1; i < platforms.Count; i++)
			{
				float gap = platforms[i].position.y - platforms[i - 1].position.y;
				Assert.InRange(gap, _Min, _Max);
			}
		}

		/// <summary>
		/// Tilts the device hard to one side: the jumper drifts past the first platform and falls.
		/// </summary>
		static void FallOff(MinigameWorld _Mg)
		{
			_Mg.Tilt(new Vector3(-1, 0, 0));
			_Mg.RunUntilState(State.MG_LOOSE_POPUP);
			_Mg.Tilt(Vector3.zero);
		}

		static CGuiButton HudButton(string _Name)
		{
			return GameObject.Find("Scn_HudMinigameBase/Menu/" + _Name).GetComponent<CGuiButton>();
		}

		[Fact]
		public void SteeringOntoEachPlatformClimbsOutAtTheTopAndWins()
		{
			using (MinigameWorld mg = Start(10, true))
			{
				float landed = -1000, lastY = Jumper.position.y, lastStep = 0;
				mg.RunUntil(() =>
				{
					// a player watches the jumper turn upwards on a platform and steers to the next
					float y = Jumper.position.y;
					if (y > lastY && lastStep <= 0)
					{
						landed = y;
					}
					lastStep = y - lastY;
					lastY = y;
					float targetX = 0;
					foreach (Transform p in Platforms())
					{
						if (p.position.y > landed + 0.5f)
						{
							targetX = p.position.x;
							break;
						}
					}
					mg.Tilt(new Vector3(Mathf.Clamp((Jumper.position.x - targetX) / 4, -1, 1) * 0.3f, 0, 0));
					return mg.State != State.MG_PLAY;
				}, 4500);
				Assert.Equal(State.MG_WIN, mg.State);
				Assert.Equal(GameObject.Find("end").transform.position.y - 5.6f, Cam.position.y, 3);
				Assert.True(Jumper.position.y > Cam.position.y + 16);
			}
		}

		[Fact]
		public void FallingOutBelowTheCameraLoses()
		{
			using (MinigameWorld mg = Start(20))
			{
				FallOff(mg);
				Assert.True(Jumper.position.y < Cam.position.y - 16);
				Assert.False(Jumper.gameObject.activeSelf);
			}
		}

		[Fact]
		public void HelpBringsThePlatformsCloserOnlyUntilTheNextRestart()
		{
			using (MinigameWorld mg = Start(10))
			{
				AssertGaps(6.5f, 9.5f);
				for (int round = 1; round <= 3; round++)
				{
					FallOff(mg);
					if (round < 3)
					{
						mg.Click("Btn_Restart");
						mg.StartPlay();
					}
				}
				mg.Seconds(0.5f);
				CGuiButton help = HudButton("Btn_Help");
				mg.World.Click(help.GetScreen().GuiCamera.WorldToScreenPoint(help.transform.position));
				AssertGaps(6.5f * 2 / 3, 9.5f * 2 / 3);

				mg.StartPlay();
				FallOff(mg);
				mg.Click("Btn_Restart");
				AssertGaps(6.5f, 9.5f);
			}
		}

		[Fact]
		public void AFillerBackInThePoolCanBeHandedOutAgainAtOnce()
		{
			using (new GameTests.GameWorld(false))
			{
				EngineHost.LoadObjectDescription("{\"name\":\"Filler\",\"children\":[{\"name\":\"Tile\",\"components\":[{\"type\":\"LanviVia.CFiller\"}]}]}");
				CFillerPool pool = new CFillerPool();
				pool.m_goInactiveParent = new GameObject("InactivePoolObjects");
				GameObject last = null;
				bool again = false;
				for (int i = 0; i < 200 && !again; i++)
				{
					// a tile that left the view returns itself to the end of the free list
					GameObject filler = pool.getFiller();
					again = filler == last;
					pool.Free(filler);
					last = filler;
				}
				Assert.True(again);
			}
		}
	}
}
