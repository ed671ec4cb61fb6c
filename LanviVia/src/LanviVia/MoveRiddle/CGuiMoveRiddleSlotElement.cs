using UnityEngine;

namespace LanviVia.MoveRiddle
{
	/// <summary>
	/// A draggable tile of the move riddle. m_eType holds the tile's exits as
	/// CHudMinigame_MoveRiddle.eDIR bits; 0 (eITEM_TYPE.BIG_RED__FLAG, EType.NONE) marks the gap.
	/// </summary>
	[dralaviaCreateWrapper]
	public class CGuiMoveRiddleSlotElement : CGuiButton
	{
		public enum EType
		{
			NONE = 0
		}

		public eITEM_TYPE m_eType = eITEM_TYPE.BIG_RED__FLAG;

		public void SetPosition(Vector3 vPos)
		{
			gameObject.transform.position = vPos;
		}
	}
}
