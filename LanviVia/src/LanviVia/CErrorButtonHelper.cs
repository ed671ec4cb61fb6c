/*
 * A Unity component that holds the buttons of a compare minigame and switches them as a group.
 * Init shows the buttons and disables them, and it also clears their selection when m_bDoChecked
 * is set. Play enables the buttons, while Disable and DisableDependOnSelected turn them off either
 * all at once or according to their Selected state. Each bulk change goes through a private helper
 * that returns at once on a null array and skips null entries. Contains and GetIdx find a button
 * in m_GameButtons by comparing it with each entry.
 */
using UnityEngine;

namespace LanviVia
{
    [AddComponentMenu("Minigames/Compare/ErrorButtonHelper")]
    public class CErrorButtonHelper : MonoBehaviour
    {
        /// <summary>
        /// When true, Init also sets Selected to false on every non-null button.
        /// </summary>
        public bool m_bDoChecked = false; //中间对比的时候不是不是选中

        /// <summary>
        /// The bulk helpers accept a null array or null entries, but GetIdx and Contains iterate it
        /// directly and so need it non-null.
        /// </summary>
        public CGuiButton[] m_GameButtons = null;

        /// <summary>
        /// Buttons are shown but disabled until Play.
        /// </summary>
        public void Init()
        {
            InitArrayVisible(ref m_GameButtons, true);
            InitArrayEnable(ref m_GameButtons, false);
            if (m_bDoChecked)
            {
                //将它们都设置为不选中
                InitArrayUnckecked(ref m_GameButtons);
            }
        }

        public void Play()
        {
            InitArrayEnable(ref m_GameButtons, true);
        }

        public void Disable()
        {
            InitArrayEnable(ref m_GameButtons, false);
        }

        public void DisableDependOnSelected(bool bSelected)
        {
            // With bEnabled fixed to false, buttons whose Selected equals bSelected are disabled
            // and the rest are enabled; for example, bSelected true disables selected buttons and
            // re-enables unselected ones.
            InitArrayEnableDependOnSelected(ref m_GameButtons, false, bSelected);
        }

        //不选中
        private void InitArrayUnckecked(ref CGuiButton[] arry)
        {
            if (arry == null)
            {
                return;
            }
            else
            {
                foreach (CGuiButton but in arry)
                {
                    if (but != null)
                    {
                        but.Selected = false;
                    }
                }
            }
        }

        private void InitArrayVisible(ref CGuiButton[] arry, bool bVisible)
        {
            if (arry == null)
            {
                return;
            }
            else
            {
                foreach (CGuiButton but in arry)
                {
                    if (but != null)
                    {
                        but.RenderActive = bVisible;
                    }
                }
            }
        }

        private void InitArrayEnable(ref CGuiButton[] arry, bool bEnabled)
        {
            if (arry == null)
            {
                return;
            }
            else
            {
                foreach (CGuiButton but in arry)
                {
                    if (but != null)
                    {
                        but.Enabled = bEnabled;
                        // m_eState is kept in step with Enabled: STATE_NORMAL when enabled,
                        // STATE_DISABLED when not.
                        but.m_eState = bEnabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
                    }
                }
            }
        }

        /// <summary>
        /// Buttons whose Selected equals bSelected get bEnabled; the others get the opposite.
        /// </summary>
        private void InitArrayEnableDependOnSelected(ref CGuiButton[] arry, bool bEnabled, bool bSelected)
        {
            if (arry == null)
            {
                return;
            }
            else
            {
                bool bMatch;
                foreach (CGuiButton but in arry)
                {
                    if (but != null)
                    {
                        bMatch = but.Selected == bSelected; //匹配
                        if (bMatch)
                        {
                            but.Enabled = bEnabled;
                            but.m_eState = bEnabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
                        }
                        else
                        {
                            // Non-matching buttons get the inverse of bEnabled, so this path can
                            // enable buttons, unlike Disable.
                            but.Enabled = !bEnabled;
                            but.m_eState = !bEnabled ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Throws if m_GameButtons is null.
        /// </summary>
        public bool Contains(CGuiButton but)
        {
            if (but == null)
            {
                return false;
            }

            // Linear scan that returns on the first entry equal to but.
            foreach (CGuiButton guibut in m_GameButtons)
            {
                if (guibut == but)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the array index, or -1 when the button is absent or null.
        /// </summary>
        public int GetIdx(CGuiButton but)
        {
            if (but == null)
            {
                return -1;
            }

            int idx = 0;
            // foreach throws on a null m_GameButtons here as well. idx advances for every entry,
            // null slots included, so it equals the array index; a match after one null slot and
            // one other button returns 2.
            foreach (CGuiButton guibut in m_GameButtons)
            {
                if (guibut == but)
                {
                    return idx;
                }
                ++idx;
            }

            return -1;
        }
    }
}
