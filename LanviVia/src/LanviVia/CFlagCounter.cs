/*
 * Counts how many flags a minigame has placed, capped at the number of m_Flags elements, and after
 * every change shows only the elements that are still unused.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/SetFlag/FlagCounter")]
    public class CFlagCounter : MonoBehaviour
    {
        #region Variables
        public CGuiElement[] m_Flags;

        private uint m_uiMaxFLags = 0;
        private uint m_uiNumFlagsSet = 0;
        #endregion
        #region Routinen
        /// <summary>
        /// Must run before IncreaseFlag, because until then the cap is 0 and CanSetFlag is false.
        /// </summary>
        public void Init()
        {
            if (m_Flags != null)
            {
                m_uiMaxFLags = (uint)m_Flags.Length;
            }
            Reset();
        }

        public void Reset()
        {
            m_uiNumFlagsSet = 0;
            UpdateFlagDisplay();
        }

        public void IncreaseFlag()
        {
            if (m_uiNumFlagsSet >= m_uiMaxFLags)
            {
                return;
            }
            m_uiNumFlagsSet++;
            UpdateFlagDisplay();
        }

        public void DecreaseFlag()
        {
            if (m_uiNumFlagsSet <= 0)
            {
                return;
            }
            m_uiNumFlagsSet--;
            UpdateFlagDisplay();
        }

        public bool CanSetFlag()
        {
            return (m_uiNumFlagsSet < m_uiMaxFLags);
        }

        private void UpdateFlagDisplay()
        {
            if (m_Flags != null)
            {
                int i = 0;
                foreach (CGuiElement element in m_Flags)
                {
                    // Element i is shown and enabled only when i >= the set count. With 3 elements
                    // and 1 flag set, element 0 is hidden and elements 1 and 2 stay visible.
                    element.RenderActive = element.Enabled = (i >= m_uiNumFlagsSet);
                    i++;
                }
            }
        }
        #endregion
    }
}
