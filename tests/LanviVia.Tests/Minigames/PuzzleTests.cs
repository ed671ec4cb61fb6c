using System;
using LanviVia;
using LanviVia.Puzzle;
using UnityEngine;
using Xunit;
using State = LanviVia.CGuiHudMinigameBase.eMINIGAME_STATE;

namespace MinigameTests
{
	/// <summary>
	/// Rotating-tile puzzle (ids 8, 12): four pieces shuffled and turned over four slots of the
	/// HUD; a piece dragged onto another slot swaps with its piece, the button beside a slot turns
	/// its piece a quarter. There is no losing.
	/// </summary>
	public class PuzzleTests
	{
		static CGuiPuzzleSlot[] Slots
		{
			get { return UnityEngine.Object.FindObjectOfType<CPuzzleSlotRandomizer>().slots; }
		}

		static Vector3 ScreenOf(CGuiElement _Element)
		{
			return _Element.GetScreen().GuiCamera.WorldToScreenPoint(_Element.transform.position);
		}

		static bool Upright(CGuiPuzzleSlot _Slot)
		{
			return _Slot.m_CurElement.IsRoationZero();
		}

		/// <summary>
		/// Frames until no piece moves or turns, and one more for the game to see it.
		/// </summary>
		static void Settle(MinigameWorld _Mg)
		{
			_Mg.RunUntil(() => Array.TrueForAll(Slots, _Slot => !_Slot.IsMoving() && !_Slot.IsRotating()));
			_Mg.Frames(1);
		}

		/// <summary>
		/// Drags each slot's own piece onto it from where it lies.
		/// </summary>
		static void PlacePieces(MinigameWorld _Mg)
		{
			foreach (CGuiPuzzleSlot slot in Slots)
			{
				if (slot.m_CurElement != slot.m_SolutionElement)
				{
					_Mg.Drag(ScreenOf(slot.m_SolutionElement), ScreenOf(slot));
					Settle(_Mg);
					Assert.Same(slot.m_SolutionElement, slot.m_CurElement);
				}
			}
		}

		/// <summary>
		/// Taps each slot's turn button until its piece stands upright.
		/// </summary>
		static void TurnPieces(MinigameWorld _Mg)
		{
			foreach (CGuiPuzzleSlot slot in Slots)
			{
				for (int turns = 0; !Upright(slot); turns++)
				{
					Assert.True(turns < 4);
					_Mg.Tap(ScreenOf(slot.m_RotationButton));
					Settle(_Mg);
				}
			}
		}

		[Fact]
		public void SwappingAndTurningThePiecesIntoPlaceWins()
		{
			using (MinigameWorld mg = new MinigameWorld(8, true))
			{
				Assert.IsType<CHudMinigame_Puzzle>(mg.Hud);
				Assert.Contains(Slots, _Slot => !_Slot.IsCorrect());
				// dropped between the slots, a piece goes back to its own
				CGuiPuzzleSlotElement piece = Slots[0].m_CurElement;
				mg.Drag(ScreenOf(piece), new Vector3(Screen.width / 2, Screen.height / 2, 0));
				Settle(mg);
				Assert.Same(piece, Slots[0].m_CurElement);
				Assert.Equal(Slots[0].transform.position, piece.transform.position);
				PlacePieces(mg);
				TurnPieces(mg);
				Assert.Equal(State.MG_WIN, mg.State);
				mg.RunUntilState(State.MG_WIN_POPUP);
				mg.Click("Btn_Next");
				mg.RunUntil(() => mg.World.IsRunning("Scn_GuiMain"));
			}
		}

		static CGuiButton HelpButton
		{
			get { return GameObject.Find("Scn_HudMinigameBase/Menu/Btn_Help").GetComponent<CGuiButton>(); }
		}

		/// <summary>
		/// Waits for the help button (30 s after the start or the last help) and presses it.
		/// </summary>
		static void Help(MinigameWorld _Mg)
		{
			_Mg.RunUntil(() => HelpButton.IsVisible() && HelpButton.m_eState == CStateObjects.EState.STATE_NORMAL, 930);
			_Mg.Frames(8);
			_Mg.Tap(ScreenOf(HelpButton));
		}

		/// <summary>
		/// Help turns the first wrongly turned piece upright; once all stand upright, the next
		/// help brings the piece lying in the first wrong slot home.
		/// </summary>
		[Fact]
		public void HelpTurnsAPieceAndThenPlacesOne()
		{
			using (MinigameWorld mg = new MinigameWorld(12))
			{
				float start = Time.time;
				// a player's move where the shuffle left nothing to help with
				if (Array.TrueForAll(Slots, _Slot => _Slot.HasCorrectPiece()))
				{
					mg.Drag(ScreenOf(Slots[0]), ScreenOf(Slots[1]));
				}
				if (Array.TrueForAll(Slots, _Slot => Upright(_Slot)))
				{
					mg.Tap(ScreenOf(Slots[0].m_RotationButton));
				}
				Settle(mg);
				mg.Seconds(29f - Time.time + start);
				Assert.Equal(CStateObjects.EState.STATE_DISABLED, HelpButton.m_eState);
				CGuiPuzzleSlot turned = Array.Find(Slots, _Slot => !Upright(_Slot));
				bool[] upright = Array.ConvertAll(Slots, _Slot => Upright(_Slot));
				CGuiPuzzleSlotElement[] pieces = Array.ConvertAll(Slots, _Slot => _Slot.m_CurElement);
				Help(mg);
				Settle(mg);
				Assert.True(Upright(turned));
				Assert.Equal(upright, Array.ConvertAll(Slots, _Slot => _Slot != turned && Upright(_Slot)));
				Assert.Equal(pieces, Array.ConvertAll(Slots, _Slot => _Slot.m_CurElement));
				TurnPieces(mg);
				CGuiPuzzleSlotElement stray = Array.Find(Slots, _Slot => !_Slot.HasCorrectPiece()).m_CurElement;
				Help(mg);
				Settle(mg);
				Assert.Same(stray, Array.Find(Slots, _Slot => _Slot.m_SolutionElement == stray).m_CurElement);
				PlacePieces(mg);
				Assert.Equal(State.MG_WIN, mg.State);
			}
		}
	}
}
