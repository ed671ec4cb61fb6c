/*
 * Manages one stack of drag-and-drop slots and moves elements between stacks. Init fills each slot
 * with its initial element and gives all but the last slot the stack's solution type.
 * IsTriggeredDragging picks the dragged slot, and HandleDragging moves it, with at most one filled
 * slot after it, along with the pointer. HandleDrop, called on the target stack, swaps the dragged
 * slot and every filled slot after it into the target's first free slots. IsCorrect and GetIfWrong
 * check slots against their solution, and ResetPositions puts slots back.
 */
using UnityEngine;

namespace LanviVia.DragAndDrop
{
    [dralaviaCreateWrapper]
    public class CGuiDragAndDropRootSlot : CGuiElement
    {
        public CGuiDragAndDropSlot[] m_Slots;
        public CGuiDragAndDropSlotElement[] m_InitialElement;
        public CGuiDragAndDropSlotElement.ETYPE m_SolutionType = CGuiDragAndDropSlotElement.ETYPE.TYPE_NONE;

        public void Init()
        {
            CDralaviaDebug.Assert(m_InitialElement != null, "No Initial Slot Elements set");
            CDralaviaDebug.Assert(m_Slots != null, "No Slots Set");
            CDralaviaDebug.Assert(m_Slots.Length == m_InitialElement.Length, "Mismatch slot and Element size");
            CDralaviaDebug.Assert(m_SolutionType != CGuiDragAndDropSlotElement.ETYPE.TYPE_NONE, "Invalid SolutionTypes");

            // The counter advances for null slots too, so element i always goes to slot i. The
            // last slot gets TYPE_NONE as the free slot used for shifting.
            int cntr = 0;
            foreach (CGuiDragAndDropSlot slot in m_Slots)
            {
                if (slot != null)
                {
                    // Last Slot is always reserved for shifting things
                    if (cntr < m_Slots.Length - 1)
                    {
                        slot.Init(m_InitialElement[cntr], m_SolutionType);
                    }
                    else
                    {
                        slot.Init(m_InitialElement[cntr], CGuiDragAndDropSlotElement.ETYPE.TYPE_NONE);
                    }
                   
                }
                cntr++;
            }
        }

        /// <summary>
        /// A null slots array counts as solved, and null slots are skipped.
        /// </summary>
        public bool IsCorrect()
        {
            if (m_Slots == null)
                return true; // No Slots => Correct

            foreach (CGuiDragAndDropSlot slot in m_Slots)
            {
                if (slot != null && !slot.IsCorrect())
                    return false;
            }
            return true;
        }

        public CGuiDragAndDropSlot IsTriggeredDragging(CGuiButton but)
        {
            if (m_Slots == null || but == null)
                return null;

            foreach (CGuiDragAndDropSlot slot in m_Slots)
            {
                if (slot != null && slot.IsCur(but))
                    return slot;
            }
            return null;
        }

        /// <summary>
        /// This indexes m_Slots directly, so slotIndex must be in range. It returns the slot only
        /// if the slot holds an element that does not match its solution.
        /// </summary>
        public CGuiDragAndDropSlot GetIfWrong(int slotIndex)
        {
            CGuiDragAndDropSlot slot = m_Slots[slotIndex];
            if(slot != null && !slot.IsCorrect() && slot.currentElement != null)
            {
                return slot;
            }
            return null;
        }

        public bool HandleDragging(CGuiDragAndDropSlot dragSlot, Vector3 vPos)
        {
            if (m_Slots == null || dragSlot == null)
                return false;

            int startIdx = GetSlotIndex(dragSlot);
            if (startIdx < 0)
                return false;

            if (dragSlot.IsEmpty)
            {
                // This should never happen btw.
                return false;
            }

            // Dragging is refused when two or more filled slots lie after the start slot, or when
            // the count is an error code.
            int iNumAbove = CountElementsAbove(startIdx);
            if (iNumAbove >= 2 || iNumAbove < 0)
            {
                return false;
            }

            Vector3 vStartDragPos = Vector3.zero;

            // The dragged slot follows the pointer with z 30 below its current z. Each following
            // slot keeps its offset from the dragged slot and gets z -5 per step relative to the
            // pointer.
            for (int cntr = 0; cntr <= iNumAbove; cntr++)
            {
                CGuiDragAndDropSlot slot = m_Slots[startIdx + cntr];
                if (slot != null)
                {
                    if (cntr == 0)
                    {
                        vStartDragPos = slot.gameObject.transform.position;
                        vPos.z = vStartDragPos.z - 30.0f;
                        slot.SetPosition(vPos);
                    }
                    else
                    {
                        Vector3 v3Attach = slot.gameObject.transform.position - vStartDragPos;
                        v3Attach.z = -5.0f * cntr; // Bad, hardcoded
                        slot.SetPosition(vPos + v3Attach);
                    }

                }
            }

            return true;
        }

        /// <summary>
        /// The moved count includes the dragged slot, so a start slot with one filled slot after it
        /// moves 2. The first free target index assumes filled slots are packed from index 0. An
        /// empty slot 0 gives 0; otherwise it is the filled count after slot 0 plus one, so slots 0
        /// and 1 filled gives 2. The drop is refused if fewer free slots remain than elements to
        /// move.
        /// </summary>
        public bool HandleDrop(CGuiDragAndDropRootSlot pDragStartRootSlot, CGuiDragAndDropSlot pDragStartSlot)
        {
            if (pDragStartRootSlot == null || pDragStartSlot == null)
                return false;

            int iStartIdx = pDragStartRootSlot.GetSlotIndex(pDragStartSlot);
            int iNumTotal = -1;
            if (iStartIdx >= 0)
            {
                iNumTotal = pDragStartRootSlot.CountElementsAbove(iStartIdx);
            }

            if (iNumTotal < 0)
                return false;
            iNumTotal++; // Because of self

            int iEndIdx = CountElementsAbove(-1); // -1 => Line Searching
            if (iEndIdx < -1)
            {
                return false;
            }
            iEndIdx++;

            // Check if Root has enough free space
            if (m_Slots.Length - iEndIdx < iNumTotal)
            {
                return false;
            }



            for (int i = 0; i < iNumTotal; i++)
            {
                // Slots are paired in order and swapped. The target array entry is passed by ref
                // so that ToggleWith can assign it.
                pDragStartRootSlot.m_Slots[iStartIdx + i].ToggleWith(ref m_Slots[iEndIdx + i]);
            }

            return true;
        }

        public void ResetPositions()
        {
            if (m_Slots == null)
                return;
            foreach (CGuiDragAndDropSlot slot in m_Slots)
            {
                if(slot != null)
                {
                    slot.ResetPosition();
                }
            }
        }


        // Helper
        private int GetSlotIndex(CGuiDragAndDropSlot searchSlot)
        {
            if (m_Slots == null || searchSlot == null)
                return -1;

            int i = 0;
            foreach (CGuiDragAndDropSlot slot in m_Slots)
            {
                if(slot != null && slot == searchSlot)
                {
                    return i;
                }
                i++;
            }

            return -1;
        }

        /// <summary>
        /// Returns -2 for a missing array or slot and -1 when the start slot is empty. Otherwise it
        /// returns the number of filled slots after startIdx, contiguous or not. A negative start
        /// is treated as 0.
        /// </summary>
        private int CountElementsAbove(int startIdx)
        {
            if (m_Slots == null)
                return -2;
            if (startIdx < 0)
                startIdx = 0;
            if (m_Slots[startIdx] == null)
                return -2;

            if(m_Slots[startIdx].IsEmpty)
            {
                return -1;
            }

            int i = 0;
            for (int x = startIdx + 1; x < m_Slots.Length; x++)
            {
                if (m_Slots[x] != null && !m_Slots[x].IsEmpty)
                {
                    i++;
                }
            }
            return i;
        }

       
        /// <summary>
        /// Returns the first slot at index p or later whose current element has the given type, or
        /// null if there is none.
        /// </summary>
        public CGuiDragAndDropSlot GetSlotByType(CGuiDragAndDropSlotElement.ETYPE solType, int p)
        {
            for(int i = p; i < m_Slots.Length;i++)
            {
                CGuiDragAndDropSlot slot = m_Slots[i];
                if(slot != null && slot.currentElement != null && slot.currentElement.m_eType == solType)
                {
                    return slot;
                }
            }
            return null;
        }
    }
}
