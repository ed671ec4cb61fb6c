/*
 * Tests six HUD logics that are added straight through CLogicManager.AddLogic rather than by
 * minigame id. Play builds an AddedHud world, lets an optional callback write a prefab first, adds
 * the logic and runs to MG_PLAY. Each test then clicks or drags named elements, found only under
 * the HUD's first screen, and checks lamps, marks, links or walls and the HUD state. The
 * sliding-tile and wall tests supply their own prefabs, one by rewriting mg24.prefab's text, the
 * other by generating mg22.
 */
using System;
using System.IO;
using System.Text;
using GameTests;
using LanviVia;
using LanviVia.MoveRiddle;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// The six HUD logics no minigame id reaches, each added by a caller through
	/// CLogicManager.AddLogic once the game has booted, with its pieces in prefabs/mgNN. It is
	/// added exclusively, as the game adds its pause menu, so the title below takes no taps.
	/// </summary>
	public class UnreachedHudTests
	{
		/// <summary>
		/// Owns one GameWorld per test; Hud is set by Play, and State and the screen lookups throw
		/// until it is.
		/// </summary>
		sealed class AddedHud : IDisposable
		{
			public readonly GameWorld World = new GameWorld();
			public CGuiHudMinigameBase Hud;

			public State State
			{
				get { return Hud.CurState; }
			}

			public void Dispose()
			{
				World.Dispose();
			}

			/// <summary>
			/// Where the HUD's own element of that name shows (the title has buttons of the same
			/// names).
			/// </summary>
			public Vector3 ScreenPosOf(string _Name)
			{
				// Takes the first match of a depth-first search from the HUD's first screen and
				// projects it through that screen's GUI camera; a name absent there leaves Under
				// null and the .position call throws.
				return Hud.GuiScreens[0].GuiCamera.WorldToScreenPoint(Under(Hud.GuiScreens[0].transform, _Name).position);
			}

			static Transform Under(Transform _Parent, string _Name)
			{
				if (_Parent.name == _Name)
				{
					return _Parent;
				}
				for (int i = 0; i < _Parent.childCount; i++)
				{
					Transform found = Under(_Parent.GetChild(i), _Name);
					if (found != null)
					{
						return found;
					}
				}
				return null;
			}

			public void Click(string _Name)
			{
				World.Click(ScreenPosOf(_Name));
			}

			/// <summary>
			/// Pressed on the first named element, moved while held over the next ones in steps of
			/// at most 20 pixels, released on the last.
			/// </summary>
			public void Drag(params string[] _Path)
			{
				// The pointer moves to the start a frame before the button goes down, so the press
				// lands with the mouse already over the first element.
				Vector3 at = ScreenPosOf(_Path[0]);
				InputDevice.MousePosition = at;
				World.Frames(1);
				InputDevice.SetMouseButton(0, true);
				World.Frames(1);
				for (int i = 1; i < _Path.Length; i++)
				{
					Vector3 to = ScreenPosOf(_Path[i]);
					// Rounds up so each step is at most 20 px: 100 px gives 5 steps of 20, 30 px
					// gives 2 of 15; a zero distance gives no steps.
					int steps = (int)Math.Ceiling((to - at).magnitude / 20f);
					for (int s = 1; s <= steps; s++)
					{
						InputDevice.MousePosition = Vector3.Lerp(at, to, (float)s / steps);
						World.Frames(1);
					}
					at = to;
				}
				InputDevice.SetMouseButton(0, false);
				World.Frames(2);
			}
		}

		/// <summary>
		/// Adds HUD logic T for minigame _Id (its pieces in prefabs/mg_Id, which _Prepare may
		/// write) and runs through the instructions, which have no sound here and end by
		/// themselves, into MG_PLAY.
		/// </summary>
		static AddedHud Play<T>(int _Id, Action<GameWorld> _Prepare = null) where T : CGuiHudMinigameBase, new()
		{
			AddedHud g = new AddedHud();
			if (_Prepare != null)
			{
				_Prepare(g.World);
			}
			CLogicMinigameBaseParams param = new CLogicMinigameBaseParams();
			param.m_Identifier = string.Format("GameStateMG_{0:00}", _Id);
			// Turns the mgNN identifier into the numeric id on the same params object before
			// AddLogic receives it.
			param.TranslateIdentifierToId();
			g.Hud = CLogicManager.Instance.AddLogic<T>(param, true);
			// Waits for any state at or past MG_PLAY; the next assert then rejects a HUD that ran
			// past it, e.g. straight to a win or loss.
			g.World.RunUntil(() => g.Hud.m_bStarted && g.State >= State.MG_PLAY);
			Assert.Equal(State.MG_PLAY, g.State);
			return g;
		}

		static T Piece<T>(string _Path) where T : Component
		{
			// Every piece lives under the HUD scene's Menu node, where the prefab's clone is named
			// like mg21(Clone).
			return GameObject.Find("Scn_HudMinigameBase/Menu/" + _Path).GetComponent<T>();
		}

		// ---- spot the differences (CHudMinigame_Compare, id 21) ----

		[Fact]
		public void CompareFindingEveryDifferenceInEitherPictureWins()
		{
			using (AddedHud g = Play<CHudMinigame_Compare>(21))
			{
				// Finding A0 in picture A disables B0 in picture B, so it can't count twice; B1
				// then brings the second lamp and the win.
				g.Click("A0");
				Assert.False(Piece<CGuiButton>("mg21(Clone)/PicB/B0").Enabled);
				Assert.Equal(State.MG_PLAY, g.State);
				g.Click("B1");
				g.World.RunUntil(() => g.State == State.MG_WIN_POPUP);
				Assert.Equal(2u, UnityEngine.Object.FindObjectOfType<CGuiLampDisplay>().SuccessCount);
			}
		}

		[Fact]
		public void CompareTheThirdTapBesideTheDifferencesLoses()
		{
			using (AddedHud g = Play<CHudMinigame_Compare>(21))
			{
				// Taps beside the differences add up across both pictures: the second keeps
				// MG_PLAY, the third loses and leaves A0 disabled.
				g.Click("AreaB");
				g.Click("AreaA");
				Assert.Equal(State.MG_PLAY, g.State);
				g.Click("AreaA");
				Assert.Equal(State.MG_LOOSE, g.State);
				Assert.True(Piece<CGuiButton>("mg21(Clone)/PicA/A0").m_eState == CStateObjects.EState.STATE_DISABLED);
			}
		}

		// ---- shoes to footprints (CHudMinigame_Connect, id 33) ----

		[Fact]
		public void ConnectDraggingEachShoeToItsFootprintWins()
		{
			using (AddedHud g = Play<CHudMinigame_Connect>(33))
			{
				// Drags may run shoe to footprint or footprint to shoe; the win waits for the
				// fourth pair.
				g.Drag("Shoe_00", "footstep_01");
				g.Drag("footstep_02", "Shoe_01");
				g.Drag("Shoe_02", "footstep_00");
				Assert.Equal(State.MG_PLAY, g.State);
				g.Drag("Shoe_03", "footstep_03");
				g.World.RunUntil(() => g.State == State.MG_WIN_POPUP);
			}
		}

		static bool Link(int _Shoe, int _Footprint)
		{
			return Piece<CGuiElement>(string.Format("mg33(Clone)/Links/row_{0:00}_{1:00}", _Shoe, _Footprint)).RenderActive;
		}

		[Fact]
		public void ConnectAFootprintTakesOneShoeAndASecondDragUnlinks()
		{
			using (AddedHud g = Play<CHudMinigame_Connect>(33))
			{
				g.Drag("Shoe_00", "footstep_01");
				Assert.True(Link(0, 1));
				// A footprint holds one link: linking shoe 2 to footprint 1 drops shoe 0's link,
				// and dragging footprint 1 back onto shoe 2 removes that one.
				g.Drag("Shoe_02", "footstep_01");
				Assert.False(Link(0, 1));
				Assert.True(Link(2, 1));
				g.Drag("footstep_01", "Shoe_02");
				Assert.False(Link(2, 1));
				// Shoe to shoe links nothing; the loop checks all 16 rows, i / 4 the shoe and i %
				// 4 the footprint, e.g. i = 9 is row_02_01.
				g.Drag("Shoe_01", "Shoe_02");
				for (int i = 0; i < 16; i++)
				{
					Assert.False(Link(i / 4, i % 4));
				}
			}
		}

		// ---- sliding-tile riddle (CHudMinigame_MoveRiddle, id 24) ----

		[Fact]
		public void MoveRiddleSlidingTheLastPieceIntoThePathWins()
		{
			using (AddedHud g = Play<CHudMinigame_MoveRiddle>(24))
			{
				// The drag toward S4 leaves T0 at S0, then T7 on S3 lights Goal and the win
				// follows.
				g.Drag("T0", "S4");
				Assert.Equal(g.ScreenPosOf("S0"), g.ScreenPosOf("T0"));
				g.Drag("T7", "S3");
				Assert.Equal(g.ScreenPosOf("S3"), g.ScreenPosOf("T7"));
				Assert.True(Piece<CGuiElement>("mg24(Clone)/Way/Goal").RenderActive);
				g.World.RunUntil(() => g.State == State.MG_WIN_POPUP);
			}
		}

		[Fact]
		public void MoveRiddleAPieceDropsIntoTheSecondOfTwoGaps()
		{
			// riddle 29: riddle 24 with slot 2 a gap too
			const string T2 = "\"T2\",\"components\":[{\"type\":\"LanviVia.MoveRiddle.CGuiMoveRiddleSlotElement\",\"m_vSize\":[100,100],\"m_eType\":";
			// Copies mg24.prefab as mg29, renaming every mg24 reference first, and rewrites T2's
			// m_eType value from 3 to 0.
			using (AddedHud g = Play<CHudMinigame_MoveRiddle>(29, _World => _World.WriteResource("prefabs/mg29.prefab",
				File.ReadAllText(Path.Combine(_World.Root, "Assets", "Resources", "prefabs", "mg24.prefab")).Replace("mg24", "mg29").Replace(T2 + "3", T2 + "0"))))
			{
				Assert.False(Piece<CGuiElement>("mg29(Clone)/Riddle/T2").RenderActive);
				g.Drag("T7", "S3");
				Assert.Equal(g.ScreenPosOf("S3"), g.ScreenPosOf("T7"));
				CGuiMoveRiddleSlotHandler riddle = UnityEngine.Object.FindObjectOfType<CGuiMoveRiddleSlotHandler>();
				Assert.Equal(-1, riddle.GetIdx(new GameObject("Elsewhere").AddComponent<CGuiMoveRiddleSlot>()));
			}
		}

		[Fact]
		public void MoveRiddleAPathThatRunsInACircleBackToItsStartIsNoSolution()
		{
			// riddle 29: riddle 24 with its way starting at S5, and S0, S1, S4 and S5 turned into
			// corners that join in a circle through S5's entry
			const string Tile = "\",\"components\":[{\"type\":\"LanviVia.MoveRiddle.CGuiMoveRiddleSlotElement\",\"m_vSize\":[100,100],\"m_eType\":";
			// The mg24 to mg29 rename runs before the m_StartSlot replace, which is why that
			// replace already matches @mg29; T0, T1, T4 and T5 get new m_eType values.
			using (AddedHud g = Play<CHudMinigame_MoveRiddle>(29, _World => _World.WriteResource("prefabs/mg29.prefab",
				File.ReadAllText(Path.Combine(_World.Root, "Assets", "Resources", "prefabs", "mg24.prefab")).Replace("mg24", "mg29")
					.Replace("\"T0" + Tile + "3", "\"T0" + Tile + "5").Replace("\"T1" + Tile + "3", "\"T1" + Tile + "6")
					.Replace("\"T4" + Tile + "12", "\"T4" + Tile + "9").Replace("\"T5" + Tile + "12", "\"T5" + Tile + "10")
					.Replace("\"m_StartSlot\":\"@mg29/Riddle/S0\"", "\"m_StartSlot\":\"@mg29/Riddle/S5\""))))
			{
				g.Drag("T2", "S3");
				Assert.Equal(g.ScreenPosOf("S3"), g.ScreenPosOf("T2"));
				Assert.Equal(State.MG_PLAY, g.State);
			}
		}

		// ---- multiple choice (CHudMinigame_MultipleChoise, id 25) ----

		static bool Mark(string _Answer, string _Mark)
		{
			return Piece<CGuiElement>("mg25(Clone)/Answers/" + _Answer + "/Marks/" + _Mark).RenderActive;
		}

		[Fact]
		public void MultipleChoiceTheRightAnswerWins()
		{
			using (AddedHud g = Play<CHudMinigame_MultipleChoise>(25))
			{
				// A0 is the right answer: the click wins at once and shows only its Right mark.
				Assert.False(Mark("A0", "Right"));
				g.Click("A0");
				Assert.Equal(State.MG_WIN, g.State);
				Assert.True(Mark("A0", "Right"));
				Assert.False(Mark("A0", "Wrong"));
			}
		}

		[Fact]
		public void MultipleChoiceAWrongAnswerLoses()
		{
			using (AddedHud g = Play<CHudMinigame_MultipleChoise>(25))
			{
				g.Click("A2");
				Assert.Equal(State.MG_LOOSE, g.State);
				Assert.True(Mark("A2", "Wrong"));
				Assert.Equal(CStateObjects.EState.STATE_DISABLED, Piece<CGuiButton>("mg25(Clone)/Answers/A0").m_eState);
			}
		}

		// ---- set flags (CHudMinigame_SetFlag, id 38) ----

		[Fact]
		public void SetFlagFlagsOnTheThreeRightSpotsJoinTheLinesAndWin()
		{
			using (AddedHud g = Play<CHudMinigame_SetFlag>(38))
			{
				// After Spot0 and Spot1 Line1 shows but Line2 does not; Spot2 then completes the
				// win.
				g.Click("Spot0");
				g.Click("Spot1");
				Assert.True(Piece<CGuiElement>("mg38(Clone)/Spots/Line1").RenderActive);
				Assert.False(Piece<CGuiElement>("mg38(Clone)/Spots/Line2").RenderActive);
				g.Click("Spot2");
				g.World.RunUntil(() => g.State == State.MG_WIN_POPUP);
			}
		}

		[Fact]
		public void SetFlagWithAllFlagsSetOnlyTakingOneBackFreesASpot()
		{
			using (AddedHud g = Play<CHudMinigame_SetFlag>(38))
			{
				// With the three flags spent, one on Decoy, F2 hides and Spot2 takes no flag;
				// clicking Decoy again takes its flag back and frees Spot2.
				g.Click("Decoy");
				g.Click("Spot0");
				g.Click("Spot1");
				Assert.False(Piece<CGuiElement>("mg38(Clone)/Flags/F2").RenderActive);
				g.Click("Spot2");
				Assert.False(Piece<CGuiButton>("mg38(Clone)/Spots/Spot2").Selected);

				g.Click("Decoy");
				Assert.True(Piece<CGuiElement>("mg38(Clone)/Flags/F2").RenderActive);
				Assert.Equal(State.MG_PLAY, g.State);
				g.Click("Spot2");
				g.World.RunUntil(() => g.State == State.MG_WIN);
			}
		}

		// ---- split the field with walls (CHudMinigame_SplitObjects, id 22: 4 x 4 cells) ----

		/// <summary>
		/// Points P{row}{column} 100 apart; R(row * 4 + column) the wall right of a point, C(column *
		/// 4 + row) the wall below it; the solution is the wall down the middle column.
		/// </summary>
		static void WriteField(GameWorld _World)
		{
			// D cells per side gives D + 1 = 5 points per row and column at x * 100 - 200, 200 - y
			// * 100, e.g. P00 at (-200, 200) and P44 at (200, -200).
			const int D = 4;
			StringBuilder children = new StringBuilder();
			string points = "", rows = "", cols = "";
			for (int y = 0; y <= D; y++)
			{
				for (int x = 0; x <= D; x++)
				{
					children.AppendFormat(",{{\"name\":\"P{0}{1}\",\"position\":[{2},{3},0],\"components\":[{{\"type\":\"CGuiButton\",\"m_vSize\":[60,60]}}]}}", y, x, x * 100 - 200, 200 - y * 100);
					points += string.Format(",\"@mg22/P{0}{1}\"", y, x);
				}
			}
			// (D + 1) * D = 20 walls each way: R covers 5 rows by 4 gaps, C covers 5 columns by 4
			// gaps.
			for (int i = 0; i < (D + 1) * D; i++)
			{
				children.AppendFormat(",{{\"name\":\"R{0}\",\"components\":[{{\"type\":\"CGuiElement\"}}]}},{{\"name\":\"C{0}\",\"components\":[{{\"type\":\"CGuiElement\"}}]}}", i);
				rows += ",\"@mg22/R" + i + "\"";
				cols += ",\"@mg22/C" + i + "\"";
			}
			// Substring(1) strips the leading comma each builder starts with; the solution lines
			// C8 to C11 are column 2, rows 0 to 3, the cut from P02 to P42.
			_World.WriteResource("prefabs/mg22.prefab", "{\"name\":\"mg22\",\"components\":[{\"type\":\"CGuiElement\"}," +
				"{\"type\":\"LanviVia.CButtonHelper\",\"m_GameButtons\":[" + points.Substring(1) + "]}," +
				"{\"type\":\"LanviVia.CGuiRowLineHandlder\",\"m_LineElements\":[" + rows.Substring(1) + "]}," +
				"{\"type\":\"LanviVia.CGuiColLineHandlder\",\"m_LineElements\":[" + cols.Substring(1) + "]}," +
				"{\"type\":\"LanviVia.CCherryLineHandler\"}," +
				"{\"type\":\"LanviVia.CSolutionLineHandler\",\"m_LineElements\":[\"@mg22/C8\",\"@mg22/C9\",\"@mg22/C10\",\"@mg22/C11\"]}]," +
				"\"children\":[" + children.ToString().Substring(1) + "]}");
		}

		static bool Wall(string _Name)
		{
			return Piece<CGuiElement>("mg22(Clone)/" + _Name).Enabled;
		}

		[Fact]
		public void SplitObjectsAWallDownTheMiddleSplitsTheFieldAndWins()
		{
			using (AddedHud g = Play<CHudMinigame_SplitObjects>(22, WriteField))
			{
				// R0, R19, C0 and C19 are border walls (top, bottom, left, right) and start on.
				Assert.True(Wall("R0") && Wall("R19") && Wall("C0") && Wall("C19"));
				g.Drag("P02", "P12", "P22", "P32", "P42");
				g.World.RunUntil(() => g.State == State.MG_WIN_POPUP);
			}
		}

		[Fact]
		public void SplitObjectsTheBorderStaysAndOnlyTheSolutionsWallsWin()
		{
			using (AddedHud g = Play<CHudMinigame_SplitObjects>(22, WriteField))
			{
				// Dragging along the border leaves it on; a diagonal from P11 to P22 sets no wall,
				// while P11 to P21 sets C5, column 1 row 1.
				g.Drag("P00", "P01");
				Assert.True(Wall("R0"));
				g.Drag("P11", "P22");
				g.Drag("P11", "P21");
				Assert.True(Wall("C5"));
				Assert.False(Wall("R5") || Wall("C6"));

				// All solution walls are on, but the extra C5 keeps MG_PLAY; dragging over C5
				// again clears it and the win follows.
				g.Drag("P02", "P12", "P22", "P32", "P42");
				Assert.Equal(State.MG_PLAY, g.State);
				g.Drag("P21", "P11");
				Assert.False(Wall("C5"));
				Assert.Equal(State.MG_WIN, g.State);
			}
		}
	}
}
