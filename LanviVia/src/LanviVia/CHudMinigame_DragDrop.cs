/*
 * Runs a drag-and-drop minigame in which items move between root slots until every root slot is
 * correct, within a limited number of moves. A button press during play picks up an item and
 * enters drag mode. OnUpdate then moves the item with the mouse each frame, and once the mouse
 * button is released over a slot it tries the drop. A successful drop spends a move and can switch
 * the game to win or lose. InitMinigameState resets the moves and slots on init and allows
 * dragging only in play. The help button swaps one misplaced item into place.
 */
using UnityEngine;

namespace LanviVia
{
    public class CHudMinigame_DragDrop : CGuiHudMinigameBase
    {
        string m_SfxPickup = "mg06_16_pickup_DDFK2";
        string m_SfxDrop = "mg06_16_drop_DDFK2";
        string m_SfxNoObject = "sfx_sc_no_object";

        /// <summary>
        /// Select mode waits for a button press to pick up an item, and drag mode follows the mouse
        /// until the drop is resolved.
        /// </summary>
        enum eMODE
        {
            MODE_SELECT,
            MODE_DRAG
        }

        eMODE m_eMode;
        /// <summary>
        /// The item and root slot the current drag started from. Both are cleared whenever the drag
        /// ends.
        /// </summary>
        DragAndDrop.CGuiDragAndDropSlot m_pDragStartSlot;
        DragAndDrop.CGuiDragAndDropRootSlot m_pDragStartRootSlot;
        DragAndDrop.CGuiDragAndDropRootSlot[] m_RootSlots;
		
        /// <summary>
        /// Set only in the play state, so button presses before play or after a win or loss start
        /// no drag.
        /// </summary>
        bool m_bAllowDragDrop;
		
        CGuiTextBox m_sMoveCounter;
		
        uint m_uiMaxMoves;
        uint m_uiMovesLeft;

        /// <summary>
        /// Seconds assigned to TimeToHelp on init and after each use of help.
        /// </summary>
        float m_fTimeToHelp = 30;
		
		
        public CHudMinigame_DragDrop () : base()
        {

        }

        public override void OnParams(CLogicParams _Params)
        {
            base.OnParams(_Params);
			
            // Minigame 6 allows 45 moves and every other id allows 28.
            m_uiMaxMoves = (uint)((m_Params.iMinigameId == 6) ? 45 : 28) ;
        }

        public override void OnStartChild()
        {
            // Root slots are collected from the whole scene. Each is initialised here and again on
            // every init state.
            m_RootSlots = Object.FindObjectsOfType<DragAndDrop.CGuiDragAndDropRootSlot>();
            CDralaviaDebug.Assert(m_RootSlots != null, "Root Slots not found == null");
            foreach(DragAndDrop.CGuiDragAndDropRootSlot slot in m_RootSlots)
            {
                slot.Init();
            }

            // The counter shows the full move budget until the init state writes the moves left.
            m_sMoveCounter = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, "txt_MovesLeft").GetComponent<CGuiTextBox>();
            SetElementEnabled(m_sMoveCounter, true);
            m_sMoveCounter.Text = m_uiMaxMoves.ToString();
        }

        public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonPressed(_Button, _EventIdentifier);
            if(CurState != eMINIGAME_STATE.MG_PLAY) return;
            if(!m_bAllowDragDrop) return;

            DragAndDrop.CGuiDragAndDropSlot newSlot;
            // The first root slot that recognises the pressed button handles it, and the loop
            // stops there whether the pickup was accepted or refused.
            foreach(DragAndDrop.CGuiDragAndDropRootSlot slot in m_RootSlots)
            {
                newSlot = slot.IsTriggeredDragging(_Button);
                if(newSlot != null)
                {
                    // Only an accepted pickup records the start slots and switches to drag mode. A
                    // refused pickup plays the negative sound.
                    if(slot.HandleDragging(newSlot, CalcScreenPos()))
                    {
                        PlayMGSfx(m_SfxPickup);
                        m_pDragStartRootSlot = slot;
                        m_pDragStartSlot = newSlot;
                        m_eMode = eMODE.MODE_DRAG;
                    }
                    else
                    {
                        PlayMGSfx(m_pSfxNegative);
                    }
                    break;
                }
            }
        }

        Vector3 CalcScreenPos()
        {
            // Converts the mouse position through the first GUI screen's camera so that dragged
            // items follow the pointer in world space.
            return GuiScreens[0].GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        }

        public override void OnUpdate()
        {
            base.OnUpdate();
            switch(CurState)
            {
                case eMINIGAME_STATE.MG_PLAY:
                    switch(m_eMode)
                    {
                        case eMODE.MODE_SELECT: break;
                        case eMODE.MODE_DRAG:
                            if(m_pDragStartRootSlot != null)
                            {
                                // Dragging continues each frame. When the root slot stops
                                // accepting it, the slot's positions are reset and the drag ends
                                // without a drop.
                                if(!m_pDragStartRootSlot.HandleDragging(m_pDragStartSlot, CalcScreenPos()))
                                {
                                    m_pDragStartRootSlot.ResetPositions();
                                    m_pDragStartRootSlot = null;
                                    m_pDragStartSlot = null;
                                    m_eMode = eMODE.MODE_SELECT;
                                }
                            }
                            else
                            {
                                m_pDragStartRootSlot = null;
                                m_pDragStartSlot = null;
                                m_eMode = eMODE.MODE_SELECT;
                            }
                            // Still dragging, so check whether the mouse has been released over a
                            // target.
                            if(m_pDragStartRootSlot != null)
                            {
                                DragAndDrop.CGuiDragAndDropRootSlot dropSlot = TraceDropRootSlot();
                                if(dropSlot!= null)
                                {
                                    // Releasing over the starting root slot counts as having no
                                    // target: the no-object sound plays and the item goes back.
                                    if(dropSlot != m_pDragStartRootSlot)
                                    {
                                        if(!dropSlot.HandleDrop(m_pDragStartRootSlot, m_pDragStartSlot))
                                        {
                                            PlayMGSfx(m_pSfxNegative);
                                            m_pDragStartRootSlot.ResetPositions();
                                        }
                                        else
                                        {
                                            PlayMGSfx(m_SfxDrop);
                                            // A successful drop spends a move. Example: with 1
                                            // move left the drop leaves 0, and unless that drop
                                            // solved the puzzle the game is lost. A drop made with
                                            // no moves left also loses.
                                            if(m_uiMovesLeft >= 1)
                                            {
                                                m_uiMovesLeft--;
                                                m_sMoveCounter.Text = m_uiMovesLeft.ToString();

                                                if(CheckGameFinishSuccess())
                                                {
                                                    ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                                                }
                                                else
                                                {
                                                    if(m_uiMovesLeft == 0)
                                                    {
                                                        ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ChangeMinigameState(eMINIGAME_STATE.MG_LOOSE);
                                            }
							
                                        }
                                    }
                                    else
                                    {
                                        PlayMGSfx(m_SfxNoObject);
                                        m_pDragStartRootSlot.ResetPositions();
                                    }
                                    // Every resolved release, whatever its outcome, ends the drag
                                    // and returns to select mode.
                                    m_pDragStartRootSlot = null;
                                    m_pDragStartSlot = null;
                                    m_eMode = eMODE.MODE_SELECT;
                                }
                            }

                            break;
                    }

                    break;
                default: break;
            }
        }

        DragAndDrop.CGuiDragAndDropRootSlot TraceDropRootSlot()
        {
            // Returns null while the mouse button is still held, so a drop is checked only after
            // release.
            if(m_eMode != eMODE.MODE_DRAG) return null;
            if(Input.GetMouseButton(0)) return null;

            foreach(DragAndDrop.CGuiDragAndDropRootSlot slot in m_RootSlots)
            {
                // Another root slot under the mouse is returned first. If none is hit, the
                // starting root slot is returned, which OnUpdate treats as a return to the start.
                if(slot != null && slot!=m_pDragStartRootSlot && slot.HitTest(Input.mousePosition))
                {
                    return slot;
                }
            }
            return m_pDragStartRootSlot;
        }

        protected override void InitMinigameState(CGuiHudMinigameBase.eMINIGAME_STATE state)
        {
            switch(state)
            {
                case eMINIGAME_STATE.MG_INIT:
                    // Init restores the full move budget, clears any drag start slots and
                    // re-initialises every root slot.
                    m_uiMovesLeft = m_uiMaxMoves;
                    m_sMoveCounter.Text = m_uiMovesLeft.ToString();
                    m_bAllowDragDrop = false;

                    m_pDragStartSlot = null;
                    m_pDragStartRootSlot = null;
                    foreach(DragAndDrop.CGuiDragAndDropRootSlot slot in m_RootSlots)
                    {
                        slot.Init();
                    }
                    TimeToHelp = m_fTimeToHelp;
                    break;
                case eMINIGAME_STATE.MG_PLAY:
                    m_bAllowDragDrop = true;
                    break;
                case eMINIGAME_STATE.MG_PREWIN:
                case eMINIGAME_STATE.MG_WIN:
                case eMINIGAME_STATE.MG_LOOSE:
                    m_bAllowDragDrop = false;
                    break;
                default:
                    break;
            }
        }

        public override void OnGuiButtonReleased(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonReleased(_Button, _EventIdentifier);
            // Using help resets the help timer, swaps one item, and then disables and hides the
            // help button.
            if(_EventIdentifier.Equals("HELP"))
            {
                TimeToHelp = m_fTimeToHelp;
                UseHelp();
                SetButtonEnabled(m_pBtnHelp, false);
                m_pBtnHelp.RenderActive = false;
            }
        }

        void UseHelp()
        {
            DragAndDrop.CGuiDragAndDropSlot wrongSlot = null;
            DragAndDrop.CGuiDragAndDropSlotElement.ETYPE type = DragAndDrop.CGuiDragAndDropSlotElement.ETYPE.TYPE_NONE;
            int solutionSlotIndex = 0;
            // Scans the solution indices in order and asks every root slot at each index until one
            // reports a wrong item. The number of indices comes from the first root slot. The loop
            // increment still runs after the match, so a wrong item found at index 2 leaves
            // solutionSlotIndex at 3.
            for(; (wrongSlot == null && solutionSlotIndex < m_RootSlots[0].m_Slots.Length); solutionSlotIndex++)
            {
                foreach(DragAndDrop.CGuiDragAndDropRootSlot slot in m_RootSlots)
                {
                    wrongSlot = slot.GetIfWrong(solutionSlotIndex);
                    if(wrongSlot != null)
                    {
                        type = slot.m_SolutionType;
                        break;
                    }
                }
            }
            if(wrongSlot != null)
            {
                DragAndDrop.CGuiDragAndDropSlot solutionSlot;

                // The first root slot that yields an item of the needed type swaps it with the
                // misplaced one, so each use of help makes at most one swap.
                foreach(DragAndDrop.CGuiDragAndDropRootSlot rootSlot in m_RootSlots)
                {
                    //Root slot that has the right type for the index, finds the right index to search for in other rootslots too
                    solutionSlot = rootSlot.GetSlotByType(type, (rootSlot.m_SolutionType == type)? solutionSlotIndex : 0);
                    if(solutionSlot != null)
                    {
                        solutionSlot.ToggleWith(ref wrongSlot);
                        break;
                    }
                }
                // A help swap can complete the puzzle, so the win is checked here without spending
                // a move.
                if(CheckGameFinishSuccess())
                {
                    ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                }
            }
        }

        bool CheckGameFinishSuccess()
        {
            // A win needs every root slot to be correct, and the first incorrect one returns
            // false.
            foreach(DragAndDrop.CGuiDragAndDropRootSlot slot in m_RootSlots)
            {
                if(slot.IsCorrect() == false) return false;
            }
            return true;
        }

        public void CheckWaySolution()
        {
            
        }
    }
}
