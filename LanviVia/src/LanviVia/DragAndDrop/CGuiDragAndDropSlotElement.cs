using UnityEngine;

namespace LanviVia.DragAndDrop
{
	/// <summary>
	/// A draggable item of the drag-and-drop minigame. Its type is compared with the solution type
	/// of the root slot it lies in.
	/// </summary>
	[dralaviaCreateWrapper]
	public class CGuiDragAndDropSlotElement : CGuiButton
	{
		public enum ETYPE
		{
			TYPE_NONE,
			TYPE_1,
			TYPE_2,
			TYPE_3,
			TYPE_4
		}

		public ETYPE m_eType = ETYPE.TYPE_NONE;

		public void SetPosition(Vector3 vPos)
		{
			gameObject.transform.position = vPos;
		}
	}
}
