/*
 * Describes one solution of a move riddle. A path solution is described by its start and end slots
 * and move directions, and it can show a destination GUI element and play a sound while solved. An
 * image solution is checked by comparing each slot with the element expected in it.
 */
using LanviVia.MoveRiddle;
using UnityEngine;

namespace LanviVia
{

    [AddComponentMenu("Minigames/MoveRiddle/Solution")]
    public class CMoveRiddleSolution : MonoBehaviour
    {
        public bool m_bWaySolution = true;
        public bool m_bIsCherrySolution;
        public CGuiElement m_Destination;
        public string m_DstSfx;

        public CGuiMoveRiddleSlot m_StartSlot;
        public CHudMinigame_MoveRiddle.eDIR m_StartMoveDir;
        public CGuiMoveRiddleSlot m_EndSlot;
        public CHudMinigame_MoveRiddle.eDIR m_EndMoveDir;

        private bool m_bIsSolved;
        /// <summary>
        /// Setting this shows or hides the destination element and plays the destination sound once
        /// or stops it, so calling Init re-runs these side effects.
        /// </summary>
        public bool IsSolved
        {
            get { return m_bIsSolved; }

            set
            {
                m_bIsSolved = value;

                if (m_Destination != null)
                {
                    m_Destination.Enabled = m_Destination.RenderActive = m_bIsSolved;
                }

                if (m_DstSfx != null && m_DstSfx.Length > 0)
                {
                    if (m_bIsSolved)
                    {
                        CAudioManager.Instance.Play(m_DstSfx, PlayType.Once);
                    }
                    else
                    {
                        CAudioManager.Instance.Stop(m_DstSfx);
                    }
                }
            }
        }

        public void Init()
        {
            IsSolved = false;
        }

        /// <summary>
        /// Only applies to cherry solutions. It writes the backing field directly, so the
        /// destination appears without the destination sound.
        /// </summary>
        public void InitCherry()
        {
            if (!m_bIsCherrySolution)
            {
                return;
            }

            m_bIsSolved = true;
            if (m_Destination != null)
            {
                m_Destination.Enabled = m_Destination.RenderActive = m_bIsSolved;
            }
        }

        //===========================
        //Image Solution
        //==========================

        public CGuiMoveRiddleSlot[] m_SolutionSlots;
        public CGuiMoveRiddleSlotElement[] m_SolutionElements;

        /// <summary>
        /// Missing arrays, or arrays of different lengths, count as solved. Otherwise slot i is
        /// paired with element i: with slots [S0,S1] and elements [E0,E1], the check returns false
        /// as soon as IsCur is false for either pair.
        /// </summary>
        public bool CheckImageSolution()
        {
            if (m_SolutionSlots == null || m_SolutionElements == null)
            {
                return true;
            }
            if (m_SolutionSlots.Length != m_SolutionElements.Length)
            {
                return true;
            }
            for (var i = 0; i < m_SolutionSlots.Length; ++i)
            {
                if (!m_SolutionSlots[i].IsCur(m_SolutionElements[i]))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
