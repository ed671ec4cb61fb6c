/*
 * Runs a matching minigame in which the player drags between one of four source items and one of
 * four destination items to show or hide the line joining them. A button press in play state
 * starts a drag from any of these items, then each update hit-tests the mouse against the other
 * items until one is hit or the left button is released. m_Lines holds a 4x4 grid of line elements
 * indexed [source][destination]; adding a line clears its destination column and source row, so
 * added lines give each item at most one partner. The game is won once four specific lines are all
 * shown.
 */
using UnityEngine;

namespace LanviVia
{
    public class CHudMinigame_Connect : CGuiHudMinigameBase
    {
        /// <summary>
        /// MODE_SELECT waits for a press on an item; MODE_DRAG tracks the mouse from
        /// m_pDragStartElement.
        /// </summary>
        private enum eMODE
        {
            MODE_SELECT = 0,
            MODE_DRAG = 1,
        }

        private eMODE m_eMode;
        private CButtonHelper m_ButtonHelper;
        private CGuiElement m_pDragStartElement;
        private CGuiElement[] m_ItemSrc = new CGuiElement[4];
        private CGuiElement[] m_ItemDst = new CGuiElement[4];

        /// <summary>
        /// Key i holds the row_0i_* elements and index j within each array is row_*_0j;
        /// CheckAddRemoveLine uses the key as source index and j as destination index.
        /// </summary>
        private System.Collections.Generic.Dictionary<int, CGuiElement[]> m_Lines =
            new System.Collections.Generic.Dictionary<int, CGuiElement[]>();


        private string m_sfxTrigger = "mg07_13_22_33_select";
        private string m_sfxSetRemoveWall = "mg07_13_22_33_setwall";
        private string m_sfxSetFail = "mg07_13_22_33_fail";

        public override void OnStart()
        {
            base.OnStart();
        }

        public override void OnStartChild()
        {
            m_ButtonHelper = Object.FindObjectOfType<CButtonHelper>();
            CDralaviaDebug.Assert(m_ButtonHelper != null, "Button Helper not found == null");
            m_ButtonHelper.Init();

            

            for (var i = 0; i < 4; i++)
            {
                // {0:00} pads the index to two digits, giving Shoe_00 to Shoe_03 and footstep_00
                // to footstep_03 under the first GUI screen.
                string _sName = string.Format("Shoe_{0:00}", i);
                m_ItemSrc[i] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, _sName).GetComponent<CGuiElement>();
                _sName = string.Format("footstep_{0:00}", i);
                m_ItemDst[i] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, _sName).GetComponent<CGuiElement>();
            }

            var pLine1 = new CGuiElement[4];
            var pLine2 = new CGuiElement[4];
            var pLine3 = new CGuiElement[4];
            var pLine4 = new CGuiElement[4];

            for (var i = 0; i < 4; i++)
            {
                var _sName = string.Format("row_00_{0:00}", i);
                pLine1[i] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, _sName).GetComponent<CGuiElement>();
                _sName = string.Format("row_01_{0:00}", i);
                pLine2[i] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, _sName).GetComponent<CGuiElement>();
                _sName = string.Format("row_02_{0:00}", i);
                pLine3[i] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, _sName).GetComponent<CGuiElement>();
                _sName = string.Format("row_03_{0:00}", i);
                pLine4[i] = CUnityUtils.FindGameObject(GuiScreens[0].gameObject, _sName).GetComponent<CGuiElement>();
            }

            // Dictionary.Add throws on an existing key, so this setup can run only once per
            // instance.
            m_Lines.Add(0, pLine1);
            m_Lines.Add(1, pLine2);
            m_Lines.Add(2, pLine3);
            m_Lines.Add(3, pLine4);
        }

        public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonPressed(_Button, _EventIdentifier);

            // A press only starts a drag; the drag is finished by OnUpdate polling the mouse, not
            // by a further button event.
            if (CurState == eMINIGAME_STATE.MG_PLAY)
            {
                if (m_eMode == eMODE.MODE_SELECT)
                {
                    m_pDragStartElement = TraceLineTrigger(_Button);

                    if (m_pDragStartElement != null)
                    {
                        PlayMGSfx(m_sfxTrigger);
                        m_eMode = eMODE.MODE_DRAG;
                    }
                }
            }
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            CGuiElement pCurLine = null;

            switch (CurState)
            {
                case eMINIGAME_STATE.MG_PLAY:
                    switch (m_eMode)
                    {
                        case eMODE.MODE_SELECT:
                            // Checking every frame in select mode also picks up board changes made
                            // outside a drag.
                            if (CheckGameFinishSuccess())
                            {
                                ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                            }
                            break;
                        case eMODE.MODE_DRAG:
                            // TraceLine returns null both while nothing is hit and after the
                            // button is released; in the release case it has already reset to
                            // select mode.
                            pCurLine = TraceLine();

                            if (pCurLine != null)
                            {
                                if (CheckAddRemoveLine(pCurLine))
                                {
                                    PlayMGSfx(m_sfxSetRemoveWall);
                                    if (CheckGameFinishSuccess())
                                    {
                                        ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                                    }                                    
                                    // Success or failure, the drag ends at the first other item
                                    // reached, so one drag sets or clears at most one line.
                                    m_pDragStartElement = null;
                                    m_eMode = eMODE.MODE_SELECT;
                                }
                                else
                                {
                                    PlayMGSfx(m_sfxSetFail);
                                    m_pDragStartElement = null;
                                    m_eMode = eMODE.MODE_SELECT;
                                }
                            }
                            break;
                    }
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// MG_INIT resets the drag state and hides the board; it uses m_ButtonHelper, which is
        /// assigned in OnStartChild.
        /// </summary>
        protected override void InitMinigameState(eMINIGAME_STATE state)
        {
            switch (state)
            {
                case eMINIGAME_STATE.MG_INIT:
                    m_pDragStartElement = null;
                    m_eMode = eMODE.MODE_SELECT;
                    m_ButtonHelper.Init();
                    // Hides all 16 lines so the round starts with an empty board.
                    for (var i = 0; i < 4; i++)
                    {
                        for (var j = 0; j < 4; j++)
                        {
                            m_Lines[i][j].RenderActive = false;    
                        }
                    }
                    break;

                case eMINIGAME_STATE.MG_PLAY:
                    m_ButtonHelper.Play();
                    break;

                case eMINIGAME_STATE.MG_WIN:
                case eMINIGAME_STATE.MG_LOOSE:
                    m_ButtonHelper.Disable();
                    break;

                case eMINIGAME_STATE.MG_PREWIN:
                case eMINIGAME_STATE.MG_WIN_POPUP:
                    break;
            }
        }

        protected override void InitUseCherryCheat()
        {
            // Shows only the [3][3] line, one of the four that CheckGameFinishSuccess requires.
            m_Lines[3][3].RenderActive = true;
        }

        private CGuiElement TraceLineTrigger(CGuiElement elem)
        {
            // Returns the pressed element itself when it is one of the eight source or destination
            // items, and null otherwise, which leaves the mode unchanged.
            if (m_eMode != eMODE.MODE_SELECT) return null;
            if (elem == null) return null;

            foreach (var obj in m_ItemSrc)
            {
                if (obj != null && obj == elem)
                {
                    return elem;
                }
            }

            foreach (var obj in m_ItemDst)
            {
                if (obj != null && obj == elem)
                {
                    return elem;
                }
            }

            return null;
        }

        private CGuiElement TraceLine()
        {
            if (m_eMode != eMODE.MODE_DRAG) return null;

            // Releasing the left button before reaching another item cancels the drag with the
            // fail sound.
            if (!Input.GetMouseButton(0))
            {
                PlayMGSfx(m_sfxSetFail);
                m_pDragStartElement = null;
                m_eMode = eMODE.MODE_SELECT;
                return null;
            }

            // Sources are tested before destinations and the start item is skipped; the first
            // element under the mouse wins.
            foreach (var pElem in m_ItemSrc)
            {
                if (pElem != null && pElem != m_pDragStartElement)
                {
                    if (pElem.HitTest(Input.mousePosition))
                    {
                        return pElem;
                    }
                }
            }

            foreach (var pElem in m_ItemDst)
            {
                if (pElem != null && pElem != m_pDragStartElement)
                {
                    if (pElem.HitTest(Input.mousePosition))
                    {
                        return pElem;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first index whose element equals img, or -1 when either argument is null or
        /// nothing matches.
        /// </summary>
        private int ArrayContains(ref CGuiElement[] arry, CGuiElement img)
        {
            if (arry == null || img == null) return -1;

            var i = 0;
            foreach (var pElem in arry)
            {
                if (pElem == img) return i;
                else ++i;
            }
            return -1;
        }

        private bool CheckAddRemoveLine(CGuiElement pCurLine)
        {
            if (pCurLine == null || m_pDragStartElement == null) return false;

            var bDragStartSrc = false;
            var bCurLineSrc = false;
            var iLineSrcIndex = -1;
            var iLineDstIndex = -1;

            var i = -1;
            // An element found in neither array keeps its index at -1; the side flags are set only
            // for source hits.
            i = ArrayContains(ref m_ItemSrc, m_pDragStartElement);
            if (i != -1)
            {
                iLineSrcIndex = i;
                bDragStartSrc = true;
            }
            i = ArrayContains(ref m_ItemDst, m_pDragStartElement);
            if (i != -1)
            {
                iLineSrcIndex = i;
            }

            i = ArrayContains(ref m_ItemSrc, pCurLine);
            if (i != -1)
            {
                iLineDstIndex = i;
                bCurLineSrc = true;
            }
            i = ArrayContains(ref m_ItemDst, pCurLine);
            if (i != -1)
            {
                iLineDstIndex = i;
            }

            if ((iLineSrcIndex == -1) || (iLineDstIndex == -1)) return false;

            // source and destination MUST be on different sides of the line list
            if (bDragStartSrc == bCurLineSrc) return false;

            // Dragging from a destination to a source yields the indices in reverse order;
            // swapping restores [source][destination]. Example: footstep_02 to Shoe_01 gives start
            // index 2 and current index 1, swapped to m_Lines[1][2].
            if (bCurLineSrc)
            {
                var tmp = iLineDstIndex;
                iLineDstIndex = iLineSrcIndex;
                iLineSrcIndex = tmp;
            }

            // Toggling: an already shown line is only hidden, and every other line stays as it is.
            if (m_Lines[iLineSrcIndex][iLineDstIndex].RenderActive)
            {
                // REMOVE ONLY
                m_Lines[iLineSrcIndex][iLineDstIndex].RenderActive = false;
            }
            else
            {
                // ADD
                for (i = 0; i < 4; i++)
                {
                    // clear line
                    m_Lines[i][iLineDstIndex].RenderActive = false;
                }
                // Example: with Shoe_00 joined to footstep_03 and Shoe_02 to footstep_01, adding
                // [0][1] first hides [2][1] through the column clear, then this row pass hides
                // [0][3] and shows [0][1].
                for (i = 0; i < 4; i++)
                {
                    // fill line
                    m_Lines[iLineSrcIndex][i].RenderActive = (i == iLineDstIndex) ? true : false;
                }
            }

            // all ok
            return true;
        }

        /// <summary>
        /// Requires lines [0][1], [1][2], [2][0] and [3][3], that is shoe 0 to footstep 1, shoe 1
        /// to 2, shoe 2 to 0 and shoe 3 to 3; no other line is inspected.
        /// </summary>
        private bool CheckGameFinishSuccess()
        {
            if (m_Lines[0][1].RenderActive == false) return false;
            if (m_Lines[1][2].RenderActive == false) return false;
            if (m_Lines[2][0].RenderActive == false) return false;
            if (m_Lines[3][3].RenderActive == false) return false;

            return true;
        }
    }
}
