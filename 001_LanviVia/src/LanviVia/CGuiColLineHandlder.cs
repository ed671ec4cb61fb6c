using UnityEngine;

namespace LanviVia {
//------------------------------------------------
// Line Handler use to handle column lines element
// (the vertical walls; the setup is described in CGuiRowLineHandlder.cs)

[AddComponentMenu("Minigames/SplitObjects/ColLineHandler")]
public class CGuiColLineHandlder : MonoBehaviour {
	/* member vars */
	public CGuiElement[] m_LineElements;
	
	public void Init() {
		InitArrayEnable(ref m_LineElements, false);
	}
	
	private void InitArrayEnable(ref CGuiElement[] arry, bool bEnabled) {
		if (arry == null) {
			return;
		}
		
		foreach (CGuiElement elem in arry) {
			SetElementEnabled(elem, bEnabled);
		}
	}
	
	private void SetElementEnabled(CGuiElement elem, bool bEnabled) {
		if (!elem) {
			return;
		}
		
		elem.Enabled = elem.RenderActive = bEnabled;
	}
	
	/// <summary>
	/// Turns on the first and last Dimension entries; e.g. 3 entries out of 12 gives indices 0-2
	/// and 9-11.
	/// </summary>
	public void SetElementBorderVisible(int Dimension) {
		if (Dimension <= 1) {
			return;
		}
		
		for (int i = 0;i<m_LineElements.Length;++i) {
			if (i < Dimension || i >= m_LineElements.Length - Dimension) {
				// Fails on a null entry or a null array, unlike Toggle.
				m_LineElements[i].Enabled = true;
				m_LineElements[i].RenderActive = true;
			}
		}
	}
	
	public void Toggle(int idx) {
		if (m_LineElements == null) {
			return;
		}
		
		// Negative idx is not checked and throws.
		if (idx >= m_LineElements.Length) {
			return;
		}
		
		if (m_LineElements[idx] == null) {
			return;
		}

		bool bEnabled = m_LineElements[idx].Enabled;
		SetElementEnabled(m_LineElements[idx], !bEnabled);
	}
	
	/// <summary>
	/// Linear search returning the array position, or -1 when absent or null.
	/// </summary>
	public int GetIdx(CGuiElement elem) {
		if (!elem) {
			return -1;
		}
		
		int retIdx = 0;
		
		foreach (CGuiElement foundElem in m_LineElements) {
			if(foundElem == elem) {
				return retIdx;
			}
			
			++retIdx;
		}
		
		return -1;
	}
};
}
