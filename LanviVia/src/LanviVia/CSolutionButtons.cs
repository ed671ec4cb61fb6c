/*
 * Controls the answer buttons of a multiple-choice minigame and the optional cherry buttons used
 * to skip an answer. Prepare and PrepareCherry put both arrays into a disabled, visible state
 * before a question (PrepareCherry hides the cherry buttons and their group), Init or InitCherry
 * then enable them, and DisableButtons locks everything again. InitButtonArrayIdentifier tags the
 * solution button at the correct index as CORRECT and every other button, cherries included, as
 * WRONG, so an answer can be judged from its event identifier alone. Null arrays and null entries
 * are skipped throughout.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/MultipleChoice/SolutionButtonHandler")]
    public class CSolutionButtons : MonoBehaviour
    {
        //----------------------------------------------------------------------
        //------ Public Attributes ---------------------------------------------
        //----------------------------------------------------------------------

        /// <summary>
        /// The speech bubble buttons array to check for correct answer.
        /// </summary>
        public CGuiButton[] m_SolutionButtons;

        /// <summary>
        /// The cherry buttons to skip correct answer.
        /// </summary>
        public CGuiButton[] m_CherryButtons;

        /// <summary>
        /// The cherry element group.
        /// </summary>
        public CGuiElement m_CherryGroup;

        /// <summary>
        /// Buttons are disabled first so they cannot be pressed while the question is set up; their
        /// Selected flag is cleared too, which of these methods only Prepare does.
        /// </summary>
        public void Prepare()
        {
            // deactivate all
            InitArrayEnable(ref m_SolutionButtons, false);
            InitArrayEnable(ref m_CherryButtons, false);
            // set visibility true for answers
            InitArrayVisible(ref m_SolutionButtons, true);
            InitArrayVisible(ref m_CherryButtons, true);
            // set unchecked
            InitArrayUnckecked(ref m_SolutionButtons);
            InitArrayUnckecked(ref m_CherryButtons);
            // set enable cherry button
            if (m_CherryGroup != null)
            {
                m_CherryGroup.RenderActive = true;
            }
        }

        /// <summary>
        /// Unlike Prepare, this leaves the Selected state of the buttons untouched.
        /// </summary>
        public void PrepareCherry()
        {
            // deactivate all
            InitArrayEnable(ref m_SolutionButtons, false);
            InitArrayEnable(ref m_CherryButtons, false);
            // set visibility true for answers
            InitArrayVisible(ref m_SolutionButtons, true);
            InitArrayVisible(ref m_CherryButtons, false);
            // set enable cherry button
            if (m_CherryGroup != null)
            {
                m_CherryGroup.RenderActive = false;
            }
        }

        public void Init()
        {
            InitArrayEnable(ref m_SolutionButtons, true);
            InitArrayEnable(ref m_CherryButtons, true);
        }

        public void InitCherry()
        {
            InitArrayEnable(ref m_SolutionButtons, true);
            InitArrayEnable(ref m_CherryButtons, false);
        }

        public void DisableButtons()
        {
            InitArrayEnable(ref m_SolutionButtons, false);
            InitArrayEnable(ref m_CherryButtons, false);
        }

        private void InitArrayUnckecked(ref CGuiButton[] arry)
        {
            if (arry == null)
            {
                return;
            }
            foreach (CGuiButton _button in arry)
            {
                if (_button != null)
                {
                    _button.Selected = false;
                }

            }
        }

        private void InitArrayVisible(ref CGuiButton[] arry, bool bVisible)
        {
            if (arry == null)
            {
                return;
            }
            foreach (CGuiButton _button in arry)
            {

                if (_button != null)
                {
                    // Only drawing changes here; whether the button reacts is set separately in
                    // InitArrayEnable.
                    _button.RenderActive = bVisible;
                }
            }
        }

        private void InitArrayEnable(ref CGuiButton[] arry, bool bEnabled)
        {
            if (arry == null)
            {
                return;
            }
            foreach (CGuiButton _button in arry)
            {
                if (_button != null)
                {
                    // Enabled and the visual state change together, so disabling also shows
                    // STATE_DISABLED and enabling returns to STATE_NORMAL.
                    _button.Enabled = bEnabled;
                    // Need button to be neutral for further correct/wrong touch selection after it has been held down (moved), then released
                    _button.m_eState = bEnabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
                }
            }
        }

        public void InitButtonArrayIdentifier(uint correctIdx)
        {
            // set the solution button array:
            if (m_SolutionButtons == null)
            {
                return;
            }
            // Counts every slot including null entries, so correctIdx refers to the array
            // position; with slots [A, null, B] and correctIdx 2, B becomes CORRECT.
            uint currIdx = 0;
            foreach (CGuiButton _button in m_SolutionButtons)
            {
                if (_button != null)
                {
                    // If correctIdx is past the end of the array, no button is tagged CORRECT.
                    if (currIdx == correctIdx)
                    {
                        _button.EventIdentifier = "CORRECT";
                    }
                    else
                    {
                        _button.EventIdentifier = "WRONG";
                    }
                }
                ++currIdx;
            }
            // and the cherry button array
            if (m_CherryButtons != null)
            {
                foreach (CGuiButton _button in m_CherryButtons)
                {
                    if (_button != null)
                    {
                        // Cherry buttons always get WRONG, so pressing one never matches the
                        // CORRECT identifier.
                        _button.EventIdentifier = "WRONG";
                    }
                }
            }
        }
    }
}
