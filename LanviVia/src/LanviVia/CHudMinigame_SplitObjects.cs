/*
 * Runs a grid puzzle where the player drags across grid-point buttons to toggle wall segments,
 * winning when a solution handler accepts the current walls. A press on a game button starts a
 * drag. Each frame while the mouse is held, OnUpdate looks for another button under the pointer;
 * if it is an orthogonal neighbour of the drag start, the row or column line between them is
 * toggled and the drag start moves there, so one stroke can draw a chain. A non-neighbour or a
 * release ends the drag. The grid size, 4 or 5 cells per side, comes from the minigame id and is
 * shared by the index math and the win check.
 */
using System;
using System.Linq;
using UnityEngine;

namespace LanviVia
{
    public class CHudMinigame_SplitObjects : CGuiHudMinigameBase
    {

        private enum eMODE
        {

            MODE_SELECT = 0,
            MODE_DRAG

        }

        private eMODE m_eMode = eMODE.MODE_SELECT;

        /// <summary>
        /// Button where the current stroke segment starts. It advances to each button that toggles
        /// a wall and is null when no drag is active.
        /// </summary>
        private CGuiButton m_pDragStartElement = null;


        private CButtonHelper m_ButtonHelper = null;

        /// <summary>
        /// Cells per side; buttons are indexed as a grid with m_uiDimension + 1 points per row. Ids
        /// other than 7, 13, 22 and 33 leave it at 0.
        /// </summary>
        private int m_uiDimension;

        private CGuiRowLineHandlder m_RowLines;

        private CGuiColLineHandlder m_ColLines;

        private CCherryLineHandler m_CherryLineHandler = null;

        private CSolutionLineHandler[] m_SolutionHandlers = null;




        /// <summary>
        /// CheckAddRemoveWall clears this when an adjacent move falls outside the toggleable line
        /// range, so OnUpdate skips the wall sound while the drag still continues.
        /// </summary>
        private bool m_bPlayCheckRemove = false;

        private string m_sfxTrigger = "mg07_13_22_33_select";

        private string m_sfxSetRemoveWall = "mg07_13_22_33_setwall";

        private string m_sfxSetFail = "mg07_13_22_33_fail";

        // Use this for initialization
        public override void OnStart()
        {
            switch (m_Params.iMinigameId)
            {
                case 7:
                case 22:
                    m_uiDimension = 4;
                    break;
                case 13:
                case 33:
                    m_uiDimension = 5;
                    break;
            }



            base.OnStart();
        }

        public override void OnStartChild()
        {
            m_ButtonHelper = FindObjectOfType<CButtonHelper>();
            CDralaviaDebug.Assert(m_ButtonHelper != null, "Button Helper not found == null");
            m_ButtonHelper.Init();

            m_RowLines = FindObjectOfType<CGuiRowLineHandlder>();
            CDralaviaDebug.Assert(m_RowLines != null, "RowLineHandler == null");
            m_RowLines.Init();

            m_ColLines = FindObjectOfType<CGuiColLineHandlder>();
            CDralaviaDebug.Assert(m_ColLines != null, "ColLineHandler == null");
            m_ColLines.Init();

            m_CherryLineHandler = FindObjectOfType<CCherryLineHandler>();
            CDralaviaDebug.Assert(m_CherryLineHandler != null, "CherryLineHandler == null");

            m_SolutionHandlers = FindObjectsOfType<CSolutionLineHandler>();


        }

        public override void OnGuiButtonPressed(CGuiButton _Button, string _EventIdentifier)
        {
            base.OnGuiButtonPressed(_Button, _EventIdentifier);

            // Presses outside MG_PLAY or during a drag are ignored, so only one stroke can be
            // active at a time.
            if (CurState == eMINIGAME_STATE.MG_PLAY == false)
                return;

            if (m_eMode != eMODE.MODE_SELECT)
                return;

            m_pDragStartElement = TraceLineTrigger(_Button);
            if (m_pDragStartElement != null)
            {
                PlayMGSfx(m_sfxTrigger);

                m_eMode = eMODE.MODE_DRAG;
            }
        }

        // Update is called once per frame
        public override void OnUpdate()
        {
            base.OnUpdate();

            CGuiButton pFinishButton = null;

            switch (CurState)
            {

                case eMINIGAME_STATE.MG_PLAY:
                    break;
                default:
                    return;
            }

            switch (m_eMode)
            {
                case eMODE.MODE_SELECT:

                    // The win is also checked here every frame in select mode, not only after each
                    // toggle during a drag.
                    if (CheckGameFinishSuccess())
                    {
                        ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                        return;
                    }

                    break;

                case eMODE.MODE_DRAG:

                    // TraceLine returns a different button under the held pointer. It returns null
                    // while nothing new is hit, and also when the mouse is released, in which case
                    // it ends the drag itself.
                    pFinishButton = TraceLine();
                    if (pFinishButton != null)
                    {
                        // Reset before each attempt so that CheckAddRemoveWall can clear it for a
                        // move that toggles nothing.
                        m_bPlayCheckRemove = true;
                        if (CheckAddRemoveWall(pFinishButton) == true)
                        {
                            // The reached button becomes the new start, so continuing the drag
                            // toggles the next segment from there.
                            m_pDragStartElement = pFinishButton;
                            if (m_bPlayCheckRemove == true)
                            {
                                PlayMGSfx(m_sfxSetRemoveWall);
                            }

                            if (CheckGameFinishSuccess())
                            {
                                ChangeMinigameState(eMINIGAME_STATE.MG_WIN);
                                return;
                            }
                        }
                        else
                        {
                            // A move to anything other than an orthogonally adjacent point aborts
                            // the stroke with the fail sound; walls toggled earlier in the stroke
                            // stay as they are.
                            PlayMGSfx(m_sfxSetFail);

                            m_pDragStartElement = null;
                            m_eMode = eMODE.MODE_SELECT;

                        }
                    }

                    break;

            }

        }


        protected override void InitMinigameState(eMINIGAME_STATE state)
        {
            switch (state)
            {
                case eMINIGAME_STATE.MG_INIT:

                    m_pDragStartElement = null;
                    m_eMode = eMODE.MODE_SELECT;

                    m_ButtonHelper.Init();

                    m_RowLines.Init();
                    m_RowLines.SetElementBorderVisible(m_uiDimension);

                    m_ColLines.Init();
                    m_ColLines.SetElementBorderVisible(m_uiDimension);

                    return;

                case eMINIGAME_STATE.MG_PLAY:

                    m_ButtonHelper.Play();

                    return;

                case eMINIGAME_STATE.MG_WIN:
                case eMINIGAME_STATE.MG_LOOSE:

                case eMINIGAME_STATE.MG_PREWIN:

                    m_ButtonHelper.Disable();

                    break;

            }

        }

        protected override void InitUseCherryCheat()
        {
            m_CherryLineHandler.Init();
        }

        /// <summary>
        /// Splits a flat index into row and column of a square grid of side Dimension, with row =
        /// Idx / Dimension and column = Idx % Dimension; for example, Idx 7 with Dimension 5 gives
        /// row 1, column 2. Both outputs stay -1 and false is returned for a non-positive
        /// Dimension, a negative Idx, or an Idx beyond Dimension*Dimension - 1.
        /// </summary>
        public static bool CalcArrayIdx(Int32 Idx, Int32 Dimension, ref Int32 idxY, ref Int32 idxX)
        {

            idxY = -1;
            idxX = -1;

            if (Dimension <= 0 || Idx < 0) return false;
            if (Idx >= (Dimension * Dimension)) return false;

            idxY = Idx / Dimension;
            idxX = Idx % Dimension;

            return true;

        }

        /// <summary>
        /// For each i below m_uiDimension, line i and line m_uiDimension*m_uiDimension + i must be
        /// enabled in both the row and the column lines. CheckAddRemoveWall only toggles indices
        /// from m_uiDimension up to m_uiDimension*m_uiDimension - 1, so strokes never change these
        /// lines. After that, any solution handler that accepts the lines gives a win; with no
        /// handlers found the result is false.
        /// </summary>
        public bool CheckGameFinishSuccess()
        {

            for (var i = 0; i < m_uiDimension; ++i)
            {
                if (m_RowLines.m_LineElements[i].Enabled == false) return false;
                if (m_RowLines.m_LineElements[m_uiDimension * m_uiDimension + i].Enabled == false) return false;

                if (m_ColLines.m_LineElements[i].Enabled == false) return false;
                if (m_ColLines.m_LineElements[m_uiDimension * m_uiDimension + i].Enabled == false) return false;
            }

            if (m_SolutionHandlers != null)
            {

                foreach (CSolutionLineHandler handler in m_SolutionHandlers)
                {

                    if (handler.CheckSolution(ref m_ColLines, ref m_RowLines, m_uiDimension))
                        return true;
                }
            }

            return false;
        }

        private CGuiButton TraceLineTrigger(CGuiButton elem)
        {
            if (m_eMode != eMODE.MODE_SELECT)
                return null;

            if (elem == null)
                return null;

            if (m_ButtonHelper.Contains(elem))
                return elem;

            return null;
        }

        private CGuiButton TraceLine()
        {
            if (m_eMode != eMODE.MODE_DRAG)
                return null;

            // Releasing the mouse ends the stroke. The fail sound plays unless the pointer is over
            // the button the stroke currently starts from, and when buttons overlap only the first
            // in array order counts.
            if (Input.GetMouseButton(0) == false)
            {
                CGuiButton finish = null;
                foreach (CGuiButton curButton in m_ButtonHelper.m_GameButtons)
                {
                    if (curButton != null)
                    {
                        if (finish == null)
                        {
                            if (curButton.HitTest(Input.mousePosition))
                            {
                                finish = curButton;
                            }

                        }
                    }

                }

                if (finish == null || finish != m_pDragStartElement)
                {
                    PlayMGSfx(m_sfxSetFail);
                }

                m_pDragStartElement = null;
                m_eMode = eMODE.MODE_SELECT;
                return null;
            }

            // While the mouse is held, the first game button under the pointer other than the
            // current start is returned; hovering over the start itself yields null, so nothing
            // happens.
            foreach (CGuiButton curButton in m_ButtonHelper.m_GameButtons)
            {
                if (curButton != null && curButton != m_pDragStartElement)
                {
                    if (curButton.HitTest(Input.mousePosition))
                    {
                        return curButton;
                    }

                }

            }

            return null;
        }

        /// <summary>
        /// Toggles the wall between the drag start and but when they are neighbouring grid points,
        /// with buttons laid out m_uiDimension + 1 per row. It returns false for unknown buttons,
        /// indices outside the point grid, the same point, or points not exactly one step apart. It
        /// returns true for any one-step move, even when the computed line lies outside the
        /// toggleable range.
        /// </summary>
        public bool CheckAddRemoveWall(CGuiButton but)
        {

            Int32 start_x = -1;
            Int32 start_y = -1;

            Int32 end_x = -1;
            Int32 end_y = -1;

            int start_idx = m_ButtonHelper.GetIdx(m_pDragStartElement);
            int finish_idx = m_ButtonHelper.GetIdx(but);

            if (start_idx == -1 || finish_idx == -1)
            {
                return false;
            }

            if (!CalcArrayIdx(start_idx, (int)m_uiDimension + 1, ref start_y, ref start_x))
            {
                return false;
            }

            if (!CalcArrayIdx(finish_idx, (int)m_uiDimension + 1, ref end_y, ref end_x))
            {
                return false;
            }

            Int32 diffy = Math.Abs(start_y - end_y);
            Int32 diffx = Math.Abs(start_x - end_x);

            // A diagonal step gives diffy + diffx = 2 and is rejected.
            if ((diffy + diffx) >= 2)
            {
                return false;
            }

            if (diffy > 0)
            {

                Int32 y = Math.Min(start_y, end_y);
                Int32 x = start_x;

                Int32 arrayIdx = x * m_uiDimension + y;

                if (arrayIdx >= m_uiDimension && arrayIdx < (m_uiDimension * m_uiDimension))
                {
                    m_ColLines.Toggle(arrayIdx);
                }
                else
                {
                    m_bPlayCheckRemove = false;
                }
            }
            else if (diffx > 0)
            {

                Int32 y = Math.Min(start_x, end_x);
                Int32 x = start_y;

                Int32 arrayIdx = x * m_uiDimension + y;

                if (arrayIdx >= m_uiDimension && arrayIdx < (m_uiDimension * m_uiDimension))
                {
                    m_RowLines.Toggle(arrayIdx);
                }
                else
                {
                    m_bPlayCheckRemove = false;
                }

            }
            else
            {
                return false;
            }


            return true;
        }

    }

}
