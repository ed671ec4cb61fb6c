/*
 * Counts the throws in a minigame and shows one lamp per throw, white for a success and red for a
 * miss, plus a set of cheat markers. Init sizes the limits from the assigned arrays and must run
 * before IncreaseCount, because it allocates the per-throw state. Every count change, reset or
 * cheat redraws through UpdateLamps. IsFailed and IsSucccess compare the counts against the
 * failure limit, and an enabled cheat counts its slots as extra throws.
 */
using UnityEngine;

namespace LanviVia
{
    [dralaviaCreateWrapperAttribute]
    public class CGuiLampDisplay : CGuiElement
    {
        public CGuiElement[] m_CheatElement;
        public CGuiElement[] m_Lamps;

        /// <summary>
        /// These defaults apply only when the matching array is unassigned, because Init overrides
        /// throws and cheats from the array lengths. The failure limit changes only through
        /// SetMaxFailed.
        /// </summary>
        uint m_uiMaxThrows = 10;
        uint m_uiMaxCheats = 2;
        uint m_uiMaxFailes = 3;

        /// <summary>
        /// Holds one entry per throw slot, true where that throw succeeded. It stays null until
        /// Init runs.
        /// </summary>
        bool[] m_uiLampState;

        uint m_uiNumThrows = 0;
        uint m_uiNumSuccess = 0;

        bool m_bCheatEnabled = false;

        public uint SuccessCount {
            get { return m_uiNumSuccess; }
        }
        public override void Start ()
        {
            base.Start ();
            Init();
        }

        public void Init()
        {
            if (m_CheatElement != null)
            {
                m_uiMaxCheats = (uint) m_CheatElement.Length;
            }
            if (m_Lamps != null)
            {
                m_uiMaxThrows = (uint)m_Lamps.Length;
            }
            CDralaviaDebug.Log("Max Throws: " + m_uiMaxThrows + " Cheats: " + m_uiMaxCheats);
            // Allocating here keeps the lamp state the same size as the lamp count. Calling Init
            // again discards earlier results, and Reset then clears the counters and redraws.
            m_uiLampState = new bool[m_uiMaxThrows];
            Reset();
        }

        public void SetMaxFailed(uint max)
        {
            m_uiMaxFailes = max;
        }

        public void Reset()
        {
            m_uiNumThrows = 0;
            m_uiNumSuccess = 0;
            m_bCheatEnabled = false;
            if (m_uiLampState != null)
            {
                for (int i = 0; i < m_uiMaxThrows; i++)
                {
                    m_uiLampState[i] = false;
                }
            }
            UpdateLamps();
        }

        public void EnableCheat()
        {
            m_bCheatEnabled = true;
            // The cheat credits every cheat slot as a success at once. IsFailed then adds the same
            // number to the throw count, so the miss count does not change. Example: 3 throws with
            // 1 success and 2 cheats gives 3 successes and 3 + 2 - 3 = 2 misses, the same as
            // without the cheat.
            m_uiNumSuccess += m_uiMaxCheats;
            UpdateLamps();
        }

        public void IncreaseCount(bool bSuccess)
        {
            // Throws beyond the lamp count are ignored, which keeps the state index below in
            // range.
            if (m_uiNumThrows >= m_uiMaxThrows)
            {
                return;
            }
            m_uiNumThrows++;
            if (bSuccess)
            {
                m_uiNumSuccess++;
                // Throw n marks slot n - 1, so the lamps fill in the order of the throws.
                m_uiLampState[m_uiNumThrows - 1] = true;
            }
            UpdateLamps();
        }

        public bool IsFailed()
        {
            if (m_bCheatEnabled)
            {
                if (m_uiNumThrows + m_uiMaxCheats - m_uiNumSuccess >= m_uiMaxFailes)
                {
                    return true;
                }
            }
            else
            {
                if (m_uiNumThrows - m_uiNumSuccess >= m_uiMaxFailes)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsSucccess()
        {
            if (m_bCheatEnabled)
            {
                // With the cheat, the cheat slots count toward the total. With 10 lamps and 2
                // cheats, success is reached after 8 throws if the misses stay below the failure
                // limit.
                if (m_uiNumThrows + m_uiMaxCheats >= m_uiMaxThrows && !IsFailed())
                {
                    return true;
                }
            }
            else
            {
                if (m_uiNumThrows >= m_uiMaxThrows && !IsFailed())
                {
                    return true;
                }
            }
            return false;
        }

        void UpdateLamps()
        {
            if (m_CheatElement != null)
            {
                foreach (CGuiElement elem in m_CheatElement )
                {
                    if (elem != null)
                    {
                        // The cheat markers are all shown or all hidden together.
                        elem.RenderActive = elem.Enabled = m_bCheatEnabled;
                    }
                }
            }

            if (m_Lamps != null)
            {
                // Lamps before the throw count are shown and coloured, and the rest stay hidden
                // until their throw happens.
                for(int i = 0; i < m_uiMaxThrows; ++i)
                {
                    if(i < m_uiNumThrows)
                    {
                        m_Lamps[i].RenderActive = m_Lamps[i].Enabled = true;
                        SetupColor(m_uiLampState[i], m_Lamps[i]);
                    }
                    else m_Lamps[i].RenderActive = m_Lamps[i].Enabled = false;
                }
            }
        }

        void SetupColor(bool bSuccess, CGuiElement elem)
        {
            if (elem == null)
            {
                return;
            }
            // Colouring needs a tk2dSprite on the lamp, so an element without one keeps its
            // colour.
            tk2dSprite spr = elem.GetComponent<tk2dSprite>();
            if (!spr)
            {
                return;
            }
            Color col = Color.white;
            if (bSuccess == false)
            {
                col = Color.red;
            }

            spr.color = col;
        }


    }
}
