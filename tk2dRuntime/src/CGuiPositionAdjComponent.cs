/*
 * Computes a GUI position from a stored original. Without vertical adjustment, the GUI manager
 * translates the position; with it, y is re-anchored from the GUI resolution's half-height to the
 * camera's orthographic size. Init stores the original and returns the first result. With no
 * manager instance, the original position is returned unchanged.
 */
using UnityEngine;

[AddComponentMenu("DRALAVIAGui/GuiPositionAdjustment")]
public class CGuiPositionAdjComponent : MonoBehaviour 
{
	private Vector3 m_vOrigPos;
	public bool m_bAdjustVertically;
	
	/// <summary>Must be called from Awake()</summary>
	/// <returns>returns result of GetAdjustedPosition</returns>
	public Vector3 Init(Vector3 _vOrigPos)
    {
		m_vOrigPos = _vOrigPos;
		return GetAdjustedPosition();
	}
	
	/// <returns>returns the adjusted position ready to use.</returns>
	public Vector3 GetAdjustedPosition()
    {
		if (CGuiManager.Instance != null)
        {
			if (!m_bAdjustVertically)
            {
				return CGuiManager.Instance.GetTranslatedPosition(m_vOrigPos);
			}
			else
            {
				return GetVerticalAdjustedPosition(m_vOrigPos);
			}
		}
		return m_vOrigPos;
	}
	
	/// <returns>returns adjusted vertical gui position</returns>
	public Vector3 GetVerticalAdjustedPosition(Vector3 _vPos)
    {
		// Starting from a copy means the input comes back unchanged when there is no element,
		// screen or camera.
		Vector3 vTransPos = new Vector3();
		vTransPos.x = _vPos.x;
		vTransPos.y = _vPos.y;
		vTransPos.z = _vPos.z;
		
		CGuiElement guiElem = (CGuiElement)GetComponent<CGuiElement>();
		if (guiElem != null)
        {
			CGuiScreen screen = guiElem.GetScreen();
			if (screen != null && screen.GuiCamera != null)
            {
				Camera guiCam = screen.GuiCamera;				
				Vector3 vGuiResHalf = CGuiManager.Instance.GuiResHalf;
				
				// This keeps the distance to the nearer vertical edge. With a half-height of 384
				// and an orthographic size of 400, y=300 becomes 300-384+400=316, and y=-300
				// becomes -316. A y of 0 stays put.
				if (_vPos.y > 0.0f)
                {
					vTransPos.y = _vPos.y - vGuiResHalf.y;
					vTransPos.y += guiCam.orthographicSize;
				}
				else if (_vPos.y < 0.0f)
                {
					vTransPos.y = _vPos.y + vGuiResHalf.y;
					vTransPos.y -= guiCam.orthographicSize;
				}
			}
		}
		
		return vTransPos;
	}
}
