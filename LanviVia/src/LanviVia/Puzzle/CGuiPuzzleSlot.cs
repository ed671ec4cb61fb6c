/*
 * A GUI puzzle slot that holds the piece currently in it and the piece that belongs there. Most
 * calls pass through to the current piece and do nothing when the slot is empty. ToggleWith swaps
 * the pieces of two slots and gives each piece its new slot's position as its destination.
 * IsCorrect needs the right piece at zero rotation, while HasCorrectPiece only needs the right
 * piece. A slot that is empty or has no solution counts as correct for both.
 */
using UnityEngine;


namespace LanviVia.Puzzle
{
    [dralaviaCreateWrapper]
    public class CGuiPuzzleSlot : CGuiElement
    {
        public CGuiPuzzleSlotElement m_SolutionElement;
        public CGuiButton m_RotationButton;
        public CGuiPuzzleSlotElement m_CurElement;

        /// <summary>
        /// The piece is placed at the slot's world position with the given rotation.
        /// </summary>
        public void Init(CGuiPuzzleSlotElement elem, float rotation)
        {
            CDralaviaDebug.Assert(elem != null, "Invalid Init element");

            m_CurElement = elem;
            m_CurElement.Init(gameObject.transform.position, rotation);
        }
        public bool IsRotating()
        {
            if (m_CurElement == null) return false;
            return m_CurElement.IsRotating();
        }

        public void AddRotate()
        {
            if (m_CurElement != null)
                m_CurElement.AddRotate();
        }

        public void SetPosition(Vector3 vPos)
        {
            if (m_CurElement != null)
                m_CurElement.SetPosition(vPos);
        }

        public void SetDstPosition(Vector3 vPos)
        {
            if (m_CurElement != null)
                m_CurElement.SetDstPosition(vPos);
        }

        public bool IsMoving()
        {
            if (m_CurElement == null) return false;
            return m_CurElement.IsMoving();
        }
        /// <summary>
        /// Only the piece references are swapped; each piece is then given its new slot's position
        /// as its destination, so a null slot leaves both unchanged.
        /// </summary>
        public void ToggleWith(ref CGuiPuzzleSlot slot)
        {
            if (slot == null) return;

            // Swap element
            CGuiPuzzleSlotElement tmp = slot.m_CurElement;
            slot.m_CurElement = m_CurElement;
            m_CurElement = tmp;

            slot.SetDstPosition(slot.gameObject.transform.position);
            SetDstPosition(gameObject.transform.position);
        }

        public bool IsCur(CGuiButton but)
        {
            if (but == null) return false;

            // Compares object identity, so the result is true only when the button is this slot's
            // current piece.
            if (but == m_CurElement)
            {
                return true;
            }
            return false;
        }

        public bool IsCorrect()
        {
            if (m_CurElement == null || m_SolutionElement == null)
			{
				return true ; // Either not set or both the same - considered equal
			}
			if( m_CurElement != m_SolutionElement )
			{
				return false ;
			}
			if( !m_CurElement.IsRoationZero() )
			{
				return false ;
			}
			return true ;
        }

        /// <summary>
        /// Unlike the pass-through methods above, this expects a current piece.
        /// </summary>
        public void RotateCorrect()
        {
            m_CurElement.RotateCorrect();
        }

        public bool HasCorrectPiece()
        {
            if (m_CurElement == null || m_SolutionElement == null)
            {
                return true; // Either not set or both the same - considered equal
            }
            if (m_CurElement != m_SolutionElement)
            {
                return false;
            }

            return true;

        }
        /// <summary>
        /// Checks the given element against the solution only, ignoring the current piece and its
        /// rotation.
        /// </summary>
        public bool IsCorrectPiece(CGuiPuzzleSlotElement element)
        {
            return element == m_SolutionElement;
        }

        /// <summary>
        /// Expects a current piece; only the rotation is checked, not which piece it is.
        /// </summary>
        internal bool IsCorrectRotation()
        {
            return m_CurElement.IsRoationZero();
        }
    }
}
