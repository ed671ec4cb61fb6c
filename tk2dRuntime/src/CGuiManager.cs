/*
 * Singleton GUI service that maps positions laid out in a fixed GUI space (half-extents 512 by
 * 384) onto the current screen aspect, and tracks the strongest button state reported since the
 * last update. OnAddManager publishes the instance and computes the aspect values once, and the
 * translation methods then read those cached values. Buttons raise the shared state through
 * SetAnyButtonPressed, the query methods read it, and OnUpdateManager resets it to normal.
 */
using UnityEngine;


public class CGuiManager : CDralaviaManagerBase
{
    static CGuiManager m_Instance;
	public static CGuiManager Instance { get { return m_Instance; } }
	
	public CGuiManager()
	{
	}
		
	// Use this for initialization
	override protected void OnAddManager()
	{
		m_Instance = this;
		
		// This is the only call to it, so the cached aspect values reflect the screen size at the
		// moment the manager is added.
		CalculateCorrectionFactors();
	}
	override protected void OnRemoveManager()
	{
		m_Instance = null;
	}
	
	// Update is called once per frame
	override protected void OnUpdateManager( float aTimeElapsed )
	{
		// Resetting here means the state only reflects buttons that report after this call.
		m_eButtonState = CStateObjects.EState.STATE_NORMAL;
	}
	
	private Vector3			m_vScreenResolution;
	private Vector3			m_vGuiResHalf = new Vector3(512, 384, 0);
	private Vector3			m_vCorrectionFactor;
	private float			m_fScreenAspect					= 1;
	private Vector3			m_vGuiResHalfVirt;

	// button overall status
	CStateObjects.EState 	m_eButtonState;
    
	private void CalculateCorrectionFactors()
	{
		m_vScreenResolution.x = Screen.width;
		m_vScreenResolution.y = Screen.height;
		
		// calculate the correction to be made for other screen resolutions and aspect ratios
		float fNativeAspect = CGlobalsBase.TargetScreenX / (float)CGlobalsBase.TargetScreenY;
		
		m_fScreenAspect = m_vScreenResolution.x / (float)m_vScreenResolution.y;
		
		// Height stays at 384 and width scales with the screen aspect; a 1920x1080 screen gives
		// 384 * 1.778, about 682.7.
		m_vGuiResHalfVirt = new Vector3(m_vGuiResHalf.y * m_fScreenAspect, m_vGuiResHalf.y, 0);
		// When the screen aspect equals the target aspect this is 1; wider screens give values
		// above 1.
		float fCorrectionX = m_fScreenAspect / fNativeAspect;
		m_vCorrectionFactor.x = fCorrectionX;
		m_vCorrectionFactor.y = 1;

		CDralaviaDebug.Log("Screen.width: " + Screen.width);
		CDralaviaDebug.Log("Screen.height: " + Screen.height);
		CDralaviaDebug.Log("CGlobalsBase.TargetScreenX: " + CGlobalsBase.TargetScreenX);
		CDralaviaDebug.Log("CGlobalsBase.TargetScreenY: " + CGlobalsBase.TargetScreenY);
		CDralaviaDebug.Log("m_fScreenAspect: " + m_fScreenAspect);
		CDralaviaDebug.Log("fCorrectionX: " + fCorrectionX);
	}
	
	public Vector3 GetTranslatedPosition(Vector3 _vPos)
	{
		Vector3 vFinalPos = new Vector3();
		
		// positions
		vFinalPos.y = _vPos.y;
		vFinalPos.z = _vPos.z;
		
		// Positive x is anchored to the right edge and negative x to the left, so the distance
		// from the 512 edge is kept against the virtual edge. With a half-width of 682.7, 500
		// becomes 670.7 and -500 becomes -670.7, while an x of exactly 0 stays 0.
		if (_vPos.x > 0.0f)
		{
			vFinalPos.x = _vPos.x - m_vGuiResHalf.x;
			vFinalPos.x += m_vGuiResHalfVirt.x;
		}
		else if (_vPos.x < 0.0f)
		{
			vFinalPos.x = _vPos.x + m_vGuiResHalf.x;
			vFinalPos.x -= m_vGuiResHalfVirt.x;
		}

		return vFinalPos;
	}
	
	public Vector3 GetVerticalTranslatedPosition(Vector3 _vPos)
	{
		Vector3 vFinalPos = new Vector3();
		
		// positions
		vFinalPos.x = _vPos.x;
		vFinalPos.z = _vPos.z;
		
		if (_vPos.y > 0.0f)
		{
			// Both half heights are 384, so any nonzero y comes back effectively unchanged.
			vFinalPos.y = _vPos.y - m_vGuiResHalf.y;
			vFinalPos.y += m_vGuiResHalfVirt.y;
		}
		else if (_vPos.y < 0.0f)
		{
			vFinalPos.y = _vPos.y + m_vGuiResHalf.y;
			vFinalPos.y -= m_vGuiResHalfVirt.y;
		}

		return vFinalPos;
	}

	public Vector3 GuiResHalf {get {return m_vGuiResHalf;}}
	public Vector3 GetVirtualResolutionHalf()
	{
		return m_vGuiResHalfVirt;
	}
	
	public Vector3 ScreenResolution {get{return m_vScreenResolution;}}
	public Vector3 CorrectionFactor {get{return m_vCorrectionFactor;}}
	
	public void SetAnyButtonPressed(CStateObjects.EState _eState)
	{
		// Only a higher enum value replaces the stored one, so this depends on how
		// CStateObjects.EState is ordered.
		if (_eState > m_eButtonState)
		{
			m_eButtonState = _eState;
		}
	}
	
	public bool IsAnyButtonPressed()
	{
		if (m_eButtonState == CStateObjects.EState.STATE_PRESSED)
		{
			return true;
		}
		return false;
	}
	public bool IsAnyButtonOver()
	{
		if (m_eButtonState >= CStateObjects.EState.STATE_OVER_NORMAL)
		{
			return true;
		}
		return false;
	}
	public string GetInfo()
	{
		string strInfo;
		strInfo  = "CGuiManager:\n";
		return strInfo;
	}
}
