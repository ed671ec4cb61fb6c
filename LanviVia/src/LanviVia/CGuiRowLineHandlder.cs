using UnityEngine;

namespace LanviVia {
//------------------------------------------------
// Line Handler use to handle row lines element
//
// How To setup:
// Hierarchy:
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "1")
//    - CGuiColLineHandlder (LineElements=0)
//    - CGuiRowLineHandlder (LineElements=0)
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "2")
//    - CGuiColLineHandlder (LineElements=1)
//    - CGuiRowLineHandlder (LineElements=0)
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "3")
//    - CGuiColLineHandlder (LineElements=2->0)
//    - CGuiRowLineHandlder (LineElements=0)
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "4")
//    - CGuiColLineHandlder (LineElements=3)
//    - CGuiRowLineHandlder (LineElements=0)
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "5")
//    - CGuiColLineHandlder (LineElements=4)
//    - CGuiRowLineHandlder (LineElements=0)
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "6")
//    - CGuiColLineHandlder (LineElements=5->2)
//    - CGuiRowLineHandlder (LineElements=1)
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "7")
//    - CGuiColLineHandlder (LineElements=6)
//    - CGuiRowLineHandlder (LineElements=1)
// - CGuiPixelImage < CGuiButton(with EventIdentifier = "8")
//    - CGuiColLineHandlder (LineElements=7)
//    - CGuiRowLineHandlder (LineElements=1)
//
// Important!
// Normally you have NO toggle buttons! Only translucent Red images
// Images registered to this Handler gets visible from script
// (It should be possible to setup it in the scene, but it's harder)

[AddComponentMenu("Minigames/SplitObjects/RowLineHandler")]
public class CGuiRowLineHandlder : CGuiWallLineHandlder {
}

// The walls' common part: the row walls above and the column walls (CGuiColLineHandlder).
public abstract class CGuiWallLineHandlder : MonoBehaviour {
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
