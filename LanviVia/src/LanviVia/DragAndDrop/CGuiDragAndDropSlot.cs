/*
 * Models a drag-and-drop slot that holds at most one element, keeps that element's position on the
 * slot, and checks whether its content matches the expected type.
 */
using UnityEngine;

namespace LanviVia.DragAndDrop
{
	[dralaviaCreateWrapper]
	public class CGuiDragAndDropSlot : CGuiElement
	{
		private CGuiDragAndDropSlotElement.ETYPE  m_SolutionType = CGuiDragAndDropSlotElement.ETYPE.TYPE_NONE; 
		private CGuiDragAndDropSlotElement  m_CurElement;




		public CGuiDragAndDropSlotElement currentElement
		{
			get { return m_CurElement; }
		}

		public void Init( CGuiDragAndDropSlotElement initialElement, CGuiDragAndDropSlotElement.ETYPE solutionType)
		{
			m_SolutionType = solutionType;           
			m_CurElement = initialElement;
			// Moves the initial element, if there is one, onto the slot's position.
			ResetPosition();
		}

		public bool IsEmpty
		{
			get
			{
				return m_CurElement == null;
			}
		}

		public void ResetPosition()
		{
			SetPosition(this.gameObject.transform.position);
		}

		public void SetPosition( Vector3 vPos)
		{
			if(m_CurElement != null)
			{
				m_CurElement.SetPosition(vPos);
			}
		}

		/// <summary>
		/// Exchanges the contents of the two slots, either of which may be empty, and moves both
		/// elements to their new slots. A null slot is ignored.
		/// </summary>
		public void ToggleWith(ref CGuiDragAndDropSlot slot)
		{
			if(slot == null)
			{
				return;
			}

			// tausche den Inhalt des jetzigen Slots (this) mit übergeben Slot
			CGuiDragAndDropSlotElement tmp = slot.m_CurElement;
			slot.m_CurElement = m_CurElement;
			m_CurElement = tmp;	

			// sets the correct position
			slot.SetPosition(slot.gameObject.transform.position);	
			SetPosition(this.gameObject.transform.position);	
		}


		public bool IsCur(CGuiButton but)
		{
			if(but == null)
			{
				return false;
			}

			// This is a reference comparison with the held element.
			if(but == m_CurElement)
			{
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Correct means both empty, or an element whose type equals the expected one. An element
		/// in a TYPE_NONE slot, or an empty slot that expects a type, is wrong.
		/// </summary>
		public bool IsCorrect()
		{
			// empty check
			if(m_CurElement == null && m_SolutionType == CGuiDragAndDropSlotElement.ETYPE.TYPE_NONE)
			{
				return true;
			}

			if(m_CurElement != null && m_SolutionType != CGuiDragAndDropSlotElement.ETYPE.TYPE_NONE)
			{
				// wenn jetziges slot element vom typ erwartet ist
				if(m_CurElement.m_eType == m_SolutionType)
				{
					return true;
				}
			}

			return false;
		}
	}
}
