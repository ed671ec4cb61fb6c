using MelveLio;
using UnityEngine;

namespace LanviVia.MoveRiddle
{
    [dralaviaCreateWrapper]
    public class CGuiMoveRiddleSlot : CGuiElement
    {
        private CGuiMoveRiddleSlotElement m_CurElement;

        /// <summary>
        /// The initial element is moved onto this slot's own transform position.
        /// </summary>
        public void Init(CGuiMoveRiddleSlotElement initialElement)
        {
            m_CurElement = initialElement;
            ResetPosition();
        }

        /// <summary>
        /// Returns wheter this slot not contains a element
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (m_CurElement == null);
            }
        }

        /// <summary>
        /// Gets the current direction of this slot. CGuiMoveRiddleSlotElement.EType.NONE if no CGuiMoveRiddleSlotElement are in this slot;
        /// </summary>
        public int GetDirection
        {
            // Returns the element's type as an int, or EType.NONE when the slot is empty.
            get
            {
                if(IsEmpty)
                {
                    return (int) CGuiMoveRiddleSlotElement.EType.NONE;
                }
                return ((int) m_CurElement.m_eType);
            }
        }

        /// <summary>
        /// Resets the Slot to zero position
        /// </summary>
        public void ResetPosition()
        {
            SetPosition(gameObject.transform.position);
        }

        /// <summary>
        /// Sets a position for this slot; to reset it to the origin use "ResetPosition"
        /// </summary>
        /// <param name="vPos">the position to set</param>
        public void SetPosition(Vector3 vPos)
        {
            // An empty slot ignores the position.
            if (m_CurElement != null)
            {
                m_CurElement.SetPosition(vPos);
            }
        }

        /// <summary>
        /// Returns the position of the element in this slot
        /// </summary>
        public Vector3 GetPosition()
        {
            // An empty slot reports Vector3.zero, which cannot be told apart from an element
            // placed at the origin.
            if (m_CurElement == null)
            {
                return Vector3.zero;
            }
            return m_CurElement.gameObject.transform.position;
        }

        /// <summary>
        /// Toggles this slot with another slot
        /// </summary>
        /// <param name="slot">the slot to toggle with</param>
        public void ToggleWith(ref CGuiMoveRiddleSlot slot)
        {
            if (slot == null)
            {
                return;
            }
            CGuiMoveRiddleSlotElement tmp = slot.m_CurElement;
            slot.m_CurElement = m_CurElement;
            m_CurElement = tmp;

            slot.SetPosition(slot.gameObject.transform.position);
            SetPosition(gameObject.transform.position);
        }

        /// <summary>
        /// Compares by reference; this is true only when the button is the element itself.
        /// </summary>
        public bool IsCur(CGuiButton but)
        {
            if (but == null)
            {
                return false;
            }
            if (but == m_CurElement)
            {
                return true;
            }
            return false;
        }

        public bool IsCur(CGuiMoveRiddleSlotElement elem)
        {
            if (elem == null)
            {
                return false;
            }
            if (elem == m_CurElement)
            {
                return true;
            }
            return false;
        }
    }
}
