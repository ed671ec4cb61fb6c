/*
 * Runs a tile puzzle in which pieces can be swapped by dragging and turned with a per-slot rotate
 * button. A small mode machine in UpdateMode gates input while a drag, rotation or move animation
 * is running, then re-enables the buttons and checks for a win. All queries go through the slots
 * list of the puzzle randomizer. A help button fixes one rotation or one misplaced piece per use.
 * The cherry cheat lays the pieces out unshuffled and leaves rotation switched off.
 */
using UnityEngine;

using MelveLio;

using LanviVia.Puzzle;

namespace LanviVia
{
	public class CHudMinigame_Puzzle : CGuiHudMinigameBase
	{
		/// <summary>
		/// MODE_DRAG follows the pointer until release. MODE_ROTATE waits for every rotation to
		/// finish, and MODE_MOVE waits for every piece to stop moving. Both return to MODE_SELECT
		/// and then check for a win.
		/// </summary>
		private enum eMODE : int
		{
			MODE_SELECT = 0
		,	MODE_DRAG
		,	MODE_ROTATE
		,	MODE_MOVE
		}

		private string m_sfxChoose = "mg08_12_choose_DDFK2";
		private string m_sfxFlip = "mg08_12_flip_DDFK2";
		private string m_sfxSwitch = "mg08_12_switch_DDFK2";

		private eMODE	m_eMode;
		private bool	m_isCherryGame;

		private CGuiPuzzleSlot			m_StartDragSlot;
		private CGuiPuzzleSlot			m_DropSlot;

		private CPuzzleSlotRandomizer	m_PuzzleRandomizer;

		private float m_fTimeToHelp = 30f;

		public CHudMinigame_Puzzle()
		{
		}

		public override void OnStart()
		{
			base.OnStart();

			// Adds three feedback clips, numbered 01 to 03 by the "00" format.
			for (int i=1; i<=3; i++)
			{
				m_AudioFeedback.Add(string.Format("mg03_{0:00}_pet 1", i));
			}
		}

		public override void OnStartChild()
		{
			m_PuzzleRandomizer	= FindObjectOfType<CPuzzleSlotRandomizer>();
			CDralaviaDebug.Assert(m_PuzzleRandomizer != null, "Randomizer not found");

			m_PuzzleRandomizer.Randomize(true);
		}

		/// <summary>
		/// A drag can start only in MODE_SELECT. Presses in any other mode are ignored here.
		/// </summary>
		public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
		{
			{
				switch (m_eMode)
				{
				case eMODE.MODE_SELECT:
					{
						m_StartDragSlot	= TriggerStartDrag(_Button);
						if (m_StartDragSlot != null)
						{
							PlayMGSfx(m_sfxChoose);

							// 1. attach element to cursor
							// 2. toggle mode
							// 3. toggle all roatation buttons off
							// 4. toggle all element buttons used
							SetSlotToCursor(m_StartDragSlot);
							m_DropSlot				= null;
							m_eMode					= eMODE.MODE_DRAG;
							SetDragButonsEnabled(false);
							SetRotationButtonEnabled(false);
						}
					}
					break;

				case eMODE.MODE_ROTATE:
					break;
				}
			}
		}

		public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
		{
			base.OnGuiButtonReleased(_Button, _EventIdentifier);
			if (_EventIdentifier == "HELP")
			{
				TimeToHelp = m_fTimeToHelp;
				UseHelp();

				CGuiLogicBase.SetButtonEnabled(m_pBtnHelp, false);
				m_pBtnHelp.RenderActive = false;
				return;
			}

			// Rotate buttons still work in MODE_ROTATE because only the drag buttons are disabled
			// there, so further turns can be queued while one is animating.
			if ((m_eMode == eMODE.MODE_SELECT) ||
				(m_eMode == eMODE.MODE_ROTATE)
			)
			{
				HandleRotButton(_Button);
			}
		}

		/// <summary>
		/// Turns the slot that owns this rotate button and enters MODE_ROTATE. It does nothing in a
		/// cherry game or for a button that belongs to no slot.
		/// </summary>
		public bool HandleRotButton(CGuiButton but)
		{
			if ((but == null) || m_isCherryGame)
			{
				return(false);
			}

			CGuiPuzzleSlot slot	= GetSlotIfRotateButton(but);
			if (slot != null)
			{
				PlayMGSfx(m_sfxFlip);
				slot.AddRotate();
				m_eMode	= eMODE.MODE_ROTATE;
				SetDragButonsEnabled(false);
				return (true);
			}
			return (false);
		}

		public CGuiPuzzleSlot TriggerStartDrag(CGuiButton but)
		{
			if ((but == null) || (m_PuzzleRandomizer == null))
			{
				return (null);
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return (null);
			}

			foreach (CGuiPuzzleSlot curSlot in m_PuzzleRandomizer.slots)
			{
				if (curSlot.IsCur (but))
				{
					return (curSlot);
				}
			}

			return (null);
		}

		public CGuiPuzzleSlot TraceDropElement()
		{
			if (m_PuzzleRandomizer == null)
			{
				return (null);
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return (null);
			}

			foreach (CGuiPuzzleSlot curSlot in m_PuzzleRandomizer.slots)
			{
				if (curSlot.HitTest(Input.mousePosition))
				{
					return (curSlot);
				}
			}
			return (null);
		}

		private void SetSlotToCursor(CGuiPuzzleSlot slot)
		{
			if (slot == null)
			{
				return;
			}

			Vector3 screen_pos	= GuiScreens[0].GetComponent<Camera>().ScreenToWorldPoint (Input.mousePosition);
			// Places the piece 10 units lower in z than its slot's transform, while x and y follow
			// the pointer.
			screen_pos.z		= slot.gameObject.transform.position.z - 10;

			slot.SetPosition(screen_pos);
		}


		public override void OnUpdate()
		{
			base.OnUpdate();

			if (CurState == eMINIGAME_STATE.MG_PLAY)
			{
				UpdateMode();
			}
		}

		private void UpdateMode()
		{
			switch (m_eMode)
			{
			case eMODE.MODE_DRAG:
				{
					// 1. is mouse button not released, adapt position only
					if (Input.GetMouseButton(0))
					{
						SetSlotToCursor(m_StartDragSlot);

						// While the button is held, the drop target is the slot last under the
						// pointer. The release frame uses this stored value and does not trace
						// again.
						m_DropSlot	= TraceDropElement();
						break;
					}

					// 2. if the released object was not paired, remove it from toggling
					//    ! no else! 
					if ((m_DropSlot == null) || (m_DropSlot == m_StartDragSlot))
					{
						// With no partner, the piece is sent back to its own slot's position,
						// and MODE_MOVE waits for it to settle.
						m_StartDragSlot.SetDstPosition(m_StartDragSlot.gameObject.transform.position);
						m_eMode	= eMODE.MODE_MOVE;

						m_StartDragSlot				= null;
						m_DropSlot					= null;
						break;
					}

					// 3. else toggle and do same as in step 2.
					PlayMGSfx(m_sfxSwitch);
					// ToggleWith swaps the two pieces. MODE_MOVE then waits until IsMoving reports
					// that no slot is moving any more.
					m_StartDragSlot.ToggleWith(ref m_DropSlot);

					m_StartDragSlot				= null;
					m_DropSlot					= null;

					m_eMode						= eMODE.MODE_MOVE;
					
				}
				break;

			case eMODE.MODE_ROTATE:
				{
					if (IsRotating())
					{
						// wait on finish ...
						break;
					}

					SetDragButonsEnabled(true);
					m_eMode	= eMODE.MODE_SELECT;
					// Win is checked only after every rotation has finished, so a turn still
					// animating is never judged.
					DoCheckGameFinishSuccess();
				}
				break;

			case eMODE.MODE_MOVE:
				if (IsMoving())
				{
					break;
				}
				SetDragButonsEnabled(true);
				SetRotationButtonEnabled(true);
				m_eMode	= eMODE.MODE_SELECT;
				DoCheckGameFinishSuccess();
				break;
			}
		}

		protected override void InitMinigameState(eMINIGAME_STATE state)
		{
			switch (state)
			{
			case eMINIGAME_STATE.MG_INIT:
				{
					m_eMode			= eMODE.MODE_SELECT;
					m_StartDragSlot	= null;
					m_DropSlot		= null;

					m_PuzzleRandomizer.Randomize(true);
					SetRotationButtonEnabled (false);
					SetDragButonsEnabled (false);

					m_isCherryGame	= false;
					TimeToHelp = m_fTimeToHelp;
				}
				break;

			case eMINIGAME_STATE.MG_PLAY:
				{
					SetRotationButtonEnabled (true);
					SetDragButonsEnabled (true);
				}
				break;

			case eMINIGAME_STATE.MG_WIN:
			case eMINIGAME_STATE.MG_LOOSE:
				{
					SetRotationButtonEnabled (false);
					SetDragButonsEnabled (false);
				}
				break;

			case eMINIGAME_STATE.MG_PREWIN:
			case eMINIGAME_STATE.MG_WIN_POPUP:
				break;
			}
		}

		/// <summary>
		/// Re-lays the pieces with Randomize(false) and marks the game as cherry, which keeps
		/// rotate buttons disabled for the rest of the round.
		/// </summary>
		protected override void InitUseCherryCheat()
		{
			m_isCherryGame	= true;
			m_PuzzleRandomizer.Randomize(false);
			SetRotationButtonEnabled (false);
		}

		private CGuiPuzzleSlot GetSlotIfRotateButton(CGuiButton but)
		{
			if ((but == null) || (m_PuzzleRandomizer == null))
			{
				return (null);
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return (null);
			}

			foreach (CGuiPuzzleSlot slot in m_PuzzleRandomizer.slots)
			{
				if (slot.m_RotationButton == but)
				{
					return (slot);
				}
			}
			return (null);
		}

		private bool IsRotating()
		{
			if (m_PuzzleRandomizer == null)
			{
				return (false);
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return (false);
			}

			foreach (CGuiPuzzleSlot slot in m_PuzzleRandomizer.slots)
			{
				if (slot.IsRotating())
				{
					return (true);
				}
			}
			return (false);
		}

		private bool IsMoving()
		{
			if (m_PuzzleRandomizer == null)
			{
				return (false);
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return (false);
			}

			foreach (CGuiPuzzleSlot slot in m_PuzzleRandomizer.slots)
			{
				if (slot.IsMoving())
				{
					return (true);
				}
			}
			return (false);
		}

		private void SetRotationButtonEnabled(bool bEnabled)
		{
			if (m_PuzzleRandomizer == null)
			{
				return;
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return;
			}

			foreach (CGuiPuzzleSlot slot in m_PuzzleRandomizer.slots)
			{
				// In a cherry game rotate buttons stay disabled whatever bEnabled is.
				CGuiLogicBase.SetElementEnabled(slot.m_RotationButton, (bEnabled && (m_isCherryGame == false)));
			}
		}

		private void SetDragButonsEnabled(bool bEnabled)
		{
			if (m_PuzzleRandomizer == null)
			{
				return;
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return;
			}

			foreach (CGuiPuzzleSlot slot in m_PuzzleRandomizer.slots)
			{
				if (slot.m_SolutionElement != null)
				{
					slot.m_SolutionElement.Enabled		= bEnabled;
					slot.m_SolutionElement.m_eState		= bEnabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
				}
			}
		}

		private void DoCheckGameFinishSuccess()
		{
			if (CheckGameFinishSuccess())
			{
				ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
			}
		}

		/// <summary>
		/// Returns true when the randomizer or its slot list is missing, or when the list is empty.
		/// Otherwise every slot must report IsCorrect.
		/// </summary>
		private bool CheckGameFinishSuccess()
		{
			if (m_PuzzleRandomizer == null)
			{
				return (true);
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return (true);
			}

			foreach (CGuiPuzzleSlot slot in m_PuzzleRandomizer.slots)
			{
				if (slot.IsCorrect() == false)
				{
					return (false);
				}
			}
			return (true);
		}

		/// <summary>
		/// Help fixes one thing per use. It first turns the first wrongly rotated slot to its
		/// correct rotation. Only when all rotations are right does it move the piece lying in the
		/// first slot that lacks its correct piece to that piece's own slot, swapping the two.
		/// </summary>
		private void UseHelp()
		{
			if (m_PuzzleRandomizer == null)
			{
				return;
			}

			if (m_PuzzleRandomizer.slots == null)
			{
				return;
			}

			CGuiPuzzleSlot slot = null;

			foreach (CGuiPuzzleSlot curSlot in m_PuzzleRandomizer.slots)
			{
				if (!curSlot.IsCorrectRotation())
				{
					slot = curSlot;
					break;
				} 
			}

			if (slot != null)
			{
				slot.RotateCorrect();
				// Entering MODE_ROTATE makes UpdateMode wait for the turn to finish and then
				// re-enable the drag buttons, as a player's rotation does.
				m_eMode = eMODE.MODE_ROTATE;
			}
			else
			{
				foreach (CGuiPuzzleSlot curSlot in m_PuzzleRandomizer.slots)
				{
					if (!curSlot.HasCorrectPiece())
					{
						slot = curSlot;
						break;
					} 
				}

				if (slot != null)
				{
					foreach (CGuiPuzzleSlot curSlot in m_PuzzleRandomizer.slots)
					{
						// Looks for the slot whose correct piece is the one currently lying in the
						// faulty slot. Swapping with that slot puts the piece in place.
						if (curSlot.IsCorrectPiece(slot.m_CurElement))
						{
							curSlot.ToggleWith(ref slot);
							m_eMode = eMODE.MODE_MOVE;
							break;
						}
					}
				}
			}
			DoCheckGameFinishSuccess();
		}
	}
}
