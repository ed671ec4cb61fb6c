/*
 * Manages a fixed array of riddle slots and an equally long array of slot elements for a sliding
 * puzzle. Init or Randomize places one element per slot, and any slot whose element is
 * BIG_RED__FLAG is left empty. A drag calls IsTriggeredDragging to pick the pressed slot,
 * HandleDragging each frame to move it, CalcDrop to find the empty slot under it, and HandleDrop
 * to hand it over. When Dimension is positive the slots form a row-major grid of that width, and
 * only a piece next to an empty slot may move, confined to the span between the two.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanviVia.MoveRiddle {
    /// <summary>
    /// Handling list of slots and their slot elements.
    /// </summary>
    [dralaviaCreateWrapper]
    public class CGuiMoveRiddleSlotHandler : CGuiElement {
        // Public variables
        public CGuiMoveRiddleSlot[] m_Slots;
        /// <summary>
        /// Must match m_Slots in length, because element i is paired with slot i.
        /// </summary>
        public CGuiMoveRiddleSlotElement[] m_SlotElements;

        /// <summary>
        /// Grid row width. Zero or less turns off the neighbour rules, so any filled slot may be
        /// dragged freely and no clamping is done.
        /// </summary>
        private int m_Dimension;
        public int Dimension {
            get { return this.m_Dimension; }
            set { this.m_Dimension = value; }
        }

        /// <summary>
        /// Initialize slots with given slot elements
        /// </summary>
        public void Init() {
            CDralaviaDebug.Assert(m_Slots != null, "No Slots Set");
            CDralaviaDebug.Assert(m_SlotElements != null, "No Slot Elements set");
            CDralaviaDebug.Assert(m_Slots.Length == m_SlotElements.Length, "Mismatch slot and Element size");

            // iIdx advances for null slots too, which keeps slot i paired with element i.
            int iIdx = 0;

            foreach (CGuiMoveRiddleSlot slot in m_Slots) {
                if (slot != null) {
                    // A BIG_RED__FLAG element marks the gap: its slot is set up empty, and the
                    // element itself is disabled and hidden.
                    if (m_SlotElements[iIdx].m_eType != eITEM_TYPE.BIG_RED__FLAG) {
                        slot.Init(m_SlotElements[iIdx]);
                    } else {
                        slot.Init(null);
                        m_SlotElements[iIdx].Enabled = m_SlotElements[iIdx].RenderActive = false;
                    }
                }
                iIdx++;
            }
        }

        /// <summary>
        /// Randomize all slot elements in given slots
        /// </summary>
        public void Randomize() {
            // Null, mismatched or empty arrays leave the current layout untouched.
            if (m_Slots == null || m_SlotElements == null) {
                return;
            }

            if (m_Slots.Length != m_SlotElements.Length || m_Slots.Length == 0) {
                return;
            }

            // Working copy of the elements. Each pick is removed, so every element lands in
            // exactly one slot.
            List<CGuiMoveRiddleSlotElement> randomElements = new List<CGuiMoveRiddleSlotElement>();
            foreach (CGuiMoveRiddleSlotElement element in m_SlotElements) {
                randomElements.Add(element);
            }

            foreach (CGuiMoveRiddleSlot slot in m_Slots) {
                // The bound passed to CRandom.NextUint is the remaining count, which falls by one
                // per slot; with 4 elements it is 4, then 3, 2 and 1.
                int randomIdx = (int)CRandom.NextUint((uint)randomElements.Count);

                // As in Init, the flag element yields an empty slot.
                if (randomElements[randomIdx].m_eType == eITEM_TYPE.BIG_RED__FLAG) {
                    slot.Init(null);
                } else {
                    slot.Init(randomElements[randomIdx]);
                }

                randomElements.RemoveAt(randomIdx);
            }
        }

        /// <summary>
        /// Returns index of given slot
        /// </summary>
        /// <param name="searchSlot">Slot to find index</param>
        /// <returns>Index of given slot </returns>
        private int GetSlotIndex(CGuiMoveRiddleSlot searchSlot) {
            // Same search as GetIdx: the position of the first matching entry, or -1 on null input
            // or no match.
            if (m_Slots == null || searchSlot == null) {
                return -1;
            }

            int iIdx = 0;
            foreach (CGuiMoveRiddleSlot slot in m_Slots) {
                if (slot != null && slot == searchSlot) {
                    return iIdx;
                }
                iIdx++;
            }

            return -1;
        }

        /// <summary>
        /// IsTriggeredDragging
        /// </summary>
        public CGuiMoveRiddleSlot IsTriggeredDragging(CGuiButton but, ref bool bFailed) {
            // Cleared first, so a caller sees false whenever no slot matched. A null result with
            // bFailed true means the pressed piece has no empty neighbour.
            bFailed = false;

            if (m_Slots == null || but == null) {
                return null;
            }

            foreach (CGuiMoveRiddleSlot slot in m_Slots) {
                if (slot != null && slot.IsCur(but) && !slot.IsEmpty) {
                    if (Dimension > 0) {
                        if (GetEmptySlotSourrounding(slot) != null) {
                            return slot;
                        } else {
                            bFailed = true;
                            return null;
                        }
                    } else {
                        return slot;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Sets the drag slot's position to given position 
        /// </summary>
        /// <param name="dragSlot">Slot to move</param>
        /// <param name="vPos">Target position</param>
        public bool HandleDragging(CGuiMoveRiddleSlot dragSlot, Vector3 vPos) {
            if (m_Slots == null || dragSlot == null) {
                return false;
            }

            // A slot that is not in m_Slots is rejected.
            int iDragIdx = GetSlotIndex(dragSlot);
            if (iDragIdx < 0) {
                return false;
            }

            if (dragSlot.IsEmpty) {
                return false;
            }

            // Only move to front, when user is dragging
            vPos.z = dragSlot.gameObject.transform.position.z - 30;

            // In grid mode the piece may only travel toward an adjacent empty slot.
            if (Dimension > 0) {
                CGuiMoveRiddleSlot emptySlot = GetEmptySlotSourrounding(dragSlot);
                if (emptySlot == null) {
                    return false;
                }

                Vector3 pdragSlotpos = dragSlot.transform.position;
                Vector3 pEmptySlotPos = emptySlot.transform.position;

                // Box spanned by the two slot positions. For example, a drag slot at x 2, y 5 and
                // an empty slot at x 4, y 5 limit x to 2..4 and pin y to 5, so the piece moves
                // along one axis.
                Vector2 minRange = new Vector2(Mathf.Min(pdragSlotpos.x, pEmptySlotPos.x), Mathf.Min(pdragSlotpos.y, pEmptySlotPos.y));
                Vector2 maxRange = new Vector2(Mathf.Max(pdragSlotpos.x, pEmptySlotPos.x), Mathf.Max(pdragSlotpos.y, pEmptySlotPos.y));

                vPos.x = Mathf.Clamp(vPos.x, minRange.x, maxRange.x);
                vPos.y = Mathf.Clamp(vPos.y, minRange.y, maxRange.y);
            }

            // z is not clamped, so the depth set above is kept.
            dragSlot.SetPosition(vPos);
            return true;
        }

        private CGuiMoveRiddleSlot GetEmptySlotSourrounding(CGuiMoveRiddleSlot slot) {
            // Invalid Dimension => No dynamic dragging
            if (Dimension <= 0 ) {
                return null;
            }

            // Position in m_Slots, read row-major: row = index / Dimension, column = index %
            // Dimension.
            int slotIdx = GetIdx(slot);
            
            if (slotIdx == -1) {
                return null;
            }

            // Neighbours are tried left, right, up, down, and the first empty one wins.
            CGuiMoveRiddleSlot emptySlot = null;

            // Left and right checks use the row width Dimension, as do up and down. For an index
            // that starts a row the left check is skipped.
            if (slotIdx % Dimension != 0) {
                // Example with Dimension 3 and slot 5: 5 % 3 = 2, so left neighbour 4 is checked;
                // 6 % 3 = 0 marks the row's end, so right is skipped; up is 2 and down is 8.
                emptySlot = GetSlot(slotIdx - 1);
                if (emptySlot != null && emptySlot.IsEmpty) {  
                    return emptySlot;
                }
            }

            // Skipped for the last column, so the search does not wrap into the next row.
            if ((slotIdx + 1) % Dimension != 0) {
                emptySlot = GetSlot(slotIdx + 1);
                if (emptySlot != null && emptySlot.IsEmpty) {
                    return emptySlot;
                }
            }

            // Up and down need no column test, because indices outside the array come back from
            // GetSlot as null, which covers the top and bottom rows.
            emptySlot = GetSlot(slotIdx - Dimension);
            if (emptySlot != null && emptySlot.IsEmpty) {
                return emptySlot;
            }

            emptySlot = GetSlot(slotIdx + Dimension);
            if (emptySlot != null && emptySlot.IsEmpty) {
                return emptySlot;
            }

            return null;
        }

        /// <summary>
        /// Calculate the drop position of current dragging slot.
        /// </summary>
        public CGuiMoveRiddleSlot CalcDrop(Vector3 vPos) {
            // Handling empty slot target drop
            if (m_Slots == null) {
                return null;
            }

            // Only empty slots are drop targets. The first whose hit test contains vPos, converted
            // to screen space with the Camera on GetScreen()'s object, is returned.
            foreach (CGuiMoveRiddleSlot slot in m_Slots) {
                if (slot != null && slot.IsEmpty) {
                    if (slot.HitTest(GetScreen().GetComponent<Camera>().WorldToScreenPoint(vPos))) {
                        return slot;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Shifts data of two slots
        /// </summary>
        public bool HandleDrop(CGuiMoveRiddleSlot pDragSlot, CGuiMoveRiddleSlot pDropSlot) {
            // A drop needs two distinct slots, a filled source and an empty target. Any other case
            // returns false and leaves both slots unchanged.
            if (pDragSlot == null || pDropSlot == null) {
                return false;
            }

            if (pDragSlot == pDropSlot) {
                return false;
            }

            if (pDragSlot.IsEmpty) {
                return false;
            }

            if (!pDropSlot.IsEmpty) {
                return false;
            }

            // The exchange itself is done by ToggleWith on the drag slot.
            pDragSlot.ToggleWith(ref pDropSlot);
            return true;
        }

        /// <summary>
        /// Get instance of slot by index
        /// </summary>
        /// <param name="index">Index in Slot array</param>
        /// <returns>Found slot</returns>
        public CGuiMoveRiddleSlot GetSlot(int index) {
            // Out-of-range indices give null rather than throwing, which the neighbour search
            // relies on.
            if (m_Slots == null || index < 0) {
                return null;
            }

            if (index >= m_Slots.Length) {
                return null;
            }

            return m_Slots[index];
        }

        /// <summary>
        /// Returns index of given slot 
        /// </summary>
        /// <param name="searchSlot">Slot to retrieve index</param>
        /// <returns>Index of slot</returns>
        public int GetIdx(CGuiMoveRiddleSlot searchSlot) {
            // Returns the first array position holding searchSlot, or -1 when either one is null
            // or the slot is absent.
            if (m_Slots == null || searchSlot == null) {
                return -1;
            }

            int idx = 0;
            foreach (CGuiMoveRiddleSlot slot in m_Slots) {
                if (slot != null && slot == searchSlot) {
                    return idx;
                }
                idx++;
            }

            return -1;
        }
    }
}
