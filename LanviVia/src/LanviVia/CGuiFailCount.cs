/*
 * Shows the player's fail count as a row of markers and reports when all markers are used. Start
 * calls Init, which sets the maximum to the number of markers and resets the display to zero
 * fails.
 */
using UnityEngine;

namespace LanviVia
{
    [dralaviaCreateWrapper]
    public class CGuiFailCount : CGuiElement
    {
        //Anzeigen wieviele fails der spieler hatt. Wenn spieler max fails erreicht wird ein event geworfen.
        public CGuiElement[] m_Fails;
        private uint m_uiFailCount = 0;
        private uint m_uiMaxFailes = 0;

        public override void Start()
        {
            base.Start();
            Init();
        }
        public void Init()
        {
            // With no markers the maximum is 0, so IsFailed returns true at once.
            if (m_Fails != null)
                m_uiMaxFailes = (uint)m_Fails.Length;
            Reset();
        }

        public void Reset()
        {
            m_uiFailCount = 0;
            UpdateFailDisplay();
        }

        public void IncreaseFail()
        {
            // Stops at the maximum, so the count never goes above the number of markers.
            if (m_uiFailCount >= m_uiMaxFailes)
                return;
            m_uiFailCount++;
            UpdateFailDisplay();
        }

        public bool IsFailed()
        {
            if (m_uiFailCount >= m_uiMaxFailes)
                return true;
            return false;
        }

        private void UpdateFailDisplay()
        {
            if (m_Fails != null)
            {
                int ctr = 0;
                foreach (CGuiElement go in m_Fails)
                {
                    // The first m_uiFailCount markers are shown and enabled, and the rest are
                    // hidden. Example: with three markers and two fails, the third marker stays
                    // hidden.
                    go.RenderActive = (go.Enabled = (ctr < m_uiFailCount));
                    ctr++;
                }
            }
        }
    }
}
