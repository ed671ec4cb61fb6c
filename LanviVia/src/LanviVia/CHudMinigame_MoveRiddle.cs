/*
 * Runs a sliding-tile riddle on a square grid of slots, with input handled as drag and drop. The
 * player presses a slot, the slot handler moves it with the pointer every frame, and releasing the
 * pointer either drops it onto another slot or snaps it back. After each successful drop, every
 * solution object is checked. One kind of solution compares the tile image. The other kind walks a
 * path of connected tile directions through the grid from a start slot to an end slot. The game is
 * won only when every non-null solution reports solved.
 */
using UnityEngine;


using Object = UnityEngine.Object;

using MelveLio;
using LanviVia.MoveRiddle;

namespace LanviVia
{
	public class CHudMinigame_MoveRiddle : CGuiHudMinigameBase
	{
		/// <summary>
		/// Bit flags: UP is 8, DOWN 4, LEFT 2 and RIGHT 1, so ALL is 15. A slot's direction is a
		/// mask of these. CheckWaySolution accepts a slot only when its mask, minus the bit it is
		/// entered from, leaves exactly one direction.
		/// </summary>
		public enum eDIR : int
		{
				NONE	= 0
			,	UP		= 1 << 3
			,	DOWN	= 1 << 2
			,	LEFT	= 1 << 1
			,	RIGHT	= 1 << 0

			,	ALL		= UP | DOWN | LEFT | RIGHT
		}

		/// <summary>
		/// MODE_DRAG lasts from a press whose HandleDragging succeeds until the pointer is released
		/// or HandleDragging fails. MODE_SELECT waits for the next press.
		/// </summary>
		private enum eMODE : int
		{
				MODE_SELECT = 0
			,	MODE_DRAG
		}

		private string				m_SfxTrigger = "mg14_19_24_29_select";
		private string				m_SfxDrop = "mg14_19_24_29_drop";
		private string				m_SfxPull = "mg14_19_24_29_pull";
		private string				m_SfxFail = "mg14_19_24_29_fail";

		private eMODE				m_eMode;
		private CGuiMoveRiddleSlot	m_pDragStartSlot;
		private CGuiMoveRiddleSlot	m_pDropSlot;

		private CGuiMoveRiddleSlotHandler	m_SlotHandler;
		private CMoveRiddleSolution[]		m_Solutions;

		private bool				m_bAllowDragDrop = false;

		/// <summary>
		/// Side length of the grid. It is passed to the slot handler, used as the row stride for UP
		/// and DOWN steps, and sets the step limit of the path walk (4 * 4 * 4 = 64).
		/// </summary>
		private int	m_Dimension = 4;

		public CHudMinigame_MoveRiddle()
		{
		}
		
		public override void OnStart()
		{
			base.OnStart();
		}

		public override void OnStartChild()
		{
			m_SlotHandler = Object.FindObjectOfType<CGuiMoveRiddleSlotHandler>();
			CDralaviaDebug.Assert(m_SlotHandler != null, "Root Slots not found == null");
			m_SlotHandler.Dimension = m_Dimension;

			m_SlotHandler.Init();
			// Only minigame 19 starts from a shuffled board. Other ids keep the layout that Init
			// produces.
			if (m_Params.iMinigameId == 19)
			{
				m_SlotHandler.Randomize();
			}

			m_Solutions = Object.FindObjectsOfType<CMoveRiddleSolution>();
			CDralaviaDebug.Assert(m_Solutions != null, "Solutions == null");
			int	i=0;
			bool	waySolution = false;
			// All solutions must share the first entry's m_bWaySolution flag, because
			// CheckGameFinishSuccess chooses image or path checking from m_Solutions[0] alone.
			foreach (CMoveRiddleSolution entry in m_Solutions)
			{
				CDralaviaDebug.Assert(entry != null, "Solution Entry == null");

				if (i== 0)
				{
					waySolution = entry.m_bWaySolution;
				}
				else
				{
					CDralaviaDebug.Assert (entry.m_bWaySolution == waySolution, "Solution Differs");
				}
				i++;

				entry.Init();
			}
		}

		public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
		{
			base.OnGuiButtonPressed(_Button, _EventIdentifier);

			if (CurState != eMINIGAME_STATE.MG_PLAY)
			{
				return;
			}

			if (!m_bAllowDragDrop)
			{
				return;
			}

			bool	trigger = false;
			// If no slot comes back but trigger is set to true, the fail sound plays. A press that
			// sets neither makes no sound.
			CGuiMoveRiddleSlot curSlot	= m_SlotHandler.IsTriggeredDragging(_Button, ref trigger);

			if (curSlot != null)
			{
				if (m_SlotHandler.HandleDragging(curSlot, CalcScreenPos()))
				{
					PlayMGSfx(m_SfxTrigger);
					m_pDragStartSlot	= curSlot;
					m_pDropSlot 		= null;
					m_eMode				= eMODE.MODE_DRAG;
				}
				else
				{
					PlayMGSfx(m_SfxFail);
				}
			}
			else
			{
				if (trigger)
				{
					PlayMGSfx(m_SfxFail);
				}
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			switch (CurState)
			{
			case eMINIGAME_STATE.MG_PLAY:
			{
				switch (m_eMode)
				{
				case eMODE.MODE_DRAG:
				{
					// HandleDragging is repeated every frame with the current pointer position.
					// When it returns false, the tile is snapped back and the drag is abandoned
					// before any drop is traced.
					if (m_pDragStartSlot != null)
					{
						if (!m_SlotHandler.HandleDragging(m_pDragStartSlot, CalcScreenPos()))
						{
							m_pDragStartSlot.ResetPosition();
							m_pDragStartSlot	= null;
							m_pDropSlot 		= null;
							m_eMode				= eMODE.MODE_SELECT;
						}
					}
					else
					{
						m_pDragStartSlot	= null;
						m_pDropSlot 		= null;
						m_eMode				= eMODE.MODE_SELECT;
					}

					if (m_pDragStartSlot != null)
					{
						// TraceDropSlot returns null while the mouse button is held. Once the
						// button is released it never returns null, so the drag always ends on the
						// release frame.
						m_pDropSlot = TraceDropSlot();
						if (m_pDropSlot != null)
						{
							if (m_pDropSlot != m_pDragStartSlot)
							{
								if (!m_SlotHandler.HandleDrop(m_pDragStartSlot, m_pDropSlot))
								{
									PlayMGSfx(m_SfxFail);
									m_pDragStartSlot.ResetPosition();
								}
								else
								{
									PlayMGSfx(m_SfxDrop);
									if (CheckGameFinishSuccess())
									{
										ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
									}
								}
							}
							else
							{
								PlayMGSfx(m_SfxFail);
								// reset position of pushed
								m_pDragStartSlot.ResetPosition();
							}
					
							m_pDragStartSlot	= null;
							m_pDropSlot 		= null;
							m_eMode				= eMODE.MODE_SELECT;
						}
					}
				}
				break;
	
				default:
					break;
				}
			}
			break;
			}
		}

		/// <summary>
		/// Returns the slot that CalcDrop finds at the dragged tile's current position. It falls
		/// back to the dragged slot itself, which OnUpdate then treats as dropping the tile onto
		/// its own slot.
		/// </summary>
		private CGuiMoveRiddleSlot TraceDropSlot()
		{
			if (m_eMode != eMODE.MODE_DRAG)
			{
				return (null);
			}

			if (m_pDragStartSlot == null)
			{
				return (null);
			}

			if (Input.GetMouseButton(0))
			{
				return (null);
			}

			if (m_SlotHandler != null)
			{
				CGuiMoveRiddleSlot	tmpSlot;
				if ((tmpSlot = m_SlotHandler.CalcDrop(m_pDragStartSlot.GetPosition())) != null)
				{
					return (tmpSlot);
				}
			}
			return (m_pDragStartSlot);
		}

		/// <summary>
		/// Converts the mouse position to world space through the camera of the first GUI screen,
		/// the space that HandleDragging expects.
		/// </summary>
		private Vector3	CalcScreenPos()
		{
			return (GuiScreens[0].GetComponent<Camera>().ScreenToWorldPoint (Input.mousePosition));
		}

		protected override void InitMinigameState(eMINIGAME_STATE state)
		{
			switch (state)
			{
			case eMINIGAME_STATE.MG_INIT:
				{
					m_bAllowDragDrop	= false;
					m_pDragStartSlot	= null;
					m_pDropSlot			= null;

					// A restart re-initialises the board and every solution, so solved flags and
					// tile positions from an earlier round do not carry over.
					m_SlotHandler.Init();
					foreach (CMoveRiddleSolution entry in m_Solutions)
					{
						entry.Init();
					}
				}
				break;

			case eMINIGAME_STATE.MG_PLAY:
				{
					m_bAllowDragDrop = true;
				}
				break;

			case eMINIGAME_STATE.MG_PREWIN:
			case eMINIGAME_STATE.MG_WIN:
			case eMINIGAME_STATE.MG_LOOSE:
				{
					m_bAllowDragDrop = false;
				}
				break;

			case eMINIGAME_STATE.MG_WIN_POPUP:
				break;
			}
		}

		protected override void InitUseCherryCheat()
		{
			foreach (CMoveRiddleSolution entry in m_Solutions)
			{
				entry.InitCherry();
			}
		}

		/// <summary>
		/// Returns true when there are no solutions to check. Otherwise it updates the IsSolved
		/// flags for the kind given by the first entry, then requires every non-null entry to be
		/// solved.
		/// </summary>
		private bool CheckGameFinishSuccess()
		{
			if (m_Solutions == null)
			{
				return (true);
			}

			if (m_Solutions[0] == null)
			{
				return (true);
			}

			if (m_Solutions[0].m_bWaySolution)
			{
				CheckWaySolutions();
			}
			else
			{
				CheckImageSolutions();
			}

			foreach (CMoveRiddleSolution entry in m_Solutions)
			{
				if ((entry != null) && !entry.IsSolved)
				{
					return (false);
				}
			}

			return (true);
		}

		/// <summary>
		/// Stops at the first path-type entry. An entry already marked solved is not checked again,
		/// so it stays solved even if later moves break its image.
		/// </summary>
		private void CheckImageSolutions()
		{
			foreach (CMoveRiddleSolution entry in m_Solutions)
			{
				if (entry != null)
				{
					if (entry.m_bWaySolution)
					{
						return;
					}

					if (!entry.IsSolved)
					{
						if (entry.CheckImageSolution())
						{
							entry.IsSolved = true;
						}
					}
				}
			}
		}

		private void CheckWaySolutions()
		{
			foreach (CMoveRiddleSolution entry in m_Solutions)
			{
				if (entry != null)
				{
					if (!entry.m_bWaySolution)
					{
						return;
					}

					if (!entry.IsSolved)
					{
						if (CheckWaySolution(entry))
						{
							entry.IsSolved = true;
						}
					}
				}
			}
		}

		/// <summary>
		/// Follows the path from the start slot. Example on the 4-wide grid: at index 5, moving
		/// RIGHT (1), with slot mask LEFT|DOWN (6). The expected bit is LEFT (2), which is present,
		/// so the new direction is 6 - 2 = 4 (DOWN). The walk then continues at 5 + 4 = 9. It
		/// succeeds only when it reaches the end slot leaving in the end direction.
		/// </summary>
		private bool CheckWaySolution(CMoveRiddleSolution sol)
		{
			int	slotIdx		= m_SlotHandler.GetIdx(sol.m_StartSlot);
			int startMoveDir	= (int)sol.m_StartMoveDir;

			int endSlotIdx		= m_SlotHandler.GetIdx(sol.m_EndSlot);
			int endMoveDir		= (int)sol.m_EndMoveDir;

			// error
			if ((slotIdx < 0) ||
				(endSlotIdx < 0)
			)
			{
				return (false);
			}

			// because the solution is a way from the inside of the matrix to the outside (border) otherwise we would have to calc the dimension
			int	curSlotIdx = slotIdx;
			int	curMoveDir = startMoveDir;
			// a walk longer than the number of (slot, direction) states must repeat one and is a loop
			int	maxSteps = m_Dimension * m_Dimension * 4;
			int	steps = 0;
			// The walk also ends with false when GetSlot returns null for the next index, such as
			// after stepping past the top or bottom row.
			for (CGuiMoveRiddleSlot slot = m_SlotHandler.GetSlot(curSlotIdx);
				 slot != null;
				 slot = m_SlotHandler.GetSlot(curSlotIdx)
				)
			{
				if (++steps > maxSteps)
				{
					return (false);
				}

				if (slot.IsEmpty)
				{
					// path is false because one element is missing
					return (false);
				}

				// masked to prohibit comparison with unset bits
				int	slotDirRaw	= slot.GetDirection & (int)eDIR.ALL;

				// path is false because one element has no direction defined
				if (slotDirRaw == 0)
				{
					return (false);
				}

				// oposite to the curmovedir
				int	expectedBit	= 0;

				// A tile entered while moving in one direction must open on the opposite side.
				// Moving UP means coming from below, so DOWN must be set.
				switch (curMoveDir)
				{
				case (int)eDIR.UP:	expectedBit = (int)eDIR.DOWN;	break;					
				case (int)eDIR.DOWN:expectedBit = (int)eDIR.UP;		break;
				case (int)eDIR.LEFT:expectedBit = (int)eDIR.RIGHT;	break;
				case (int)eDIR.RIGHT:expectedBit = (int)eDIR.LEFT;	break;

				default:
					CDralaviaDebug.Assert(false, "Inalid Cur Move dir ...");
					return (false);
				}

				// path is false because the inverse move is not existing
				if ((slotDirRaw & expectedBit) == 0)
				{
					return (false);
				}

				// if here the path is ok and we can go on
				// definition of the new move dir is masked without the expected part
				curMoveDir = slotDirRaw - expectedBit;

				// return true if we reached the end of the solution defintion and are sure that the direction for leaving the section is correcty
				if (curSlotIdx == endSlotIdx &&
					curMoveDir == endMoveDir
				)
				{
					return (true);
				}

				switch (curMoveDir)
				{
				case (int)eDIR.UP:	curSlotIdx -= m_Dimension;	break;
				case (int)eDIR.DOWN:curSlotIdx += m_Dimension;	break;
				case (int)eDIR.LEFT:curSlotIdx -= 1;			break;
				case (int)eDIR.RIGHT:curSlotIdx += 1;			break;

				default:
					CDralaviaDebug.Assert(false, "Inalid new Move dir ...");
					return (false);
				}
			}

			return (false);
		}
	}
}
