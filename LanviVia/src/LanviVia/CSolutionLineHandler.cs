/*
 * Checks a split-objects puzzle. A wall is correct when its enabled state in the row or column
 * line handler equals whether it belongs to this handler's solution set. Only walls with index in
 * [Dimension, Dimension²) are compared, and the first mismatch returns false.
 */
using UnityEngine;

namespace LanviVia {

[AddComponentMenu("Minigames/SplitObjects/SolutionHandler")]
public class CSolutionLineHandler : MonoBehaviour {
	/* member vars */
	public CGuiElement[] m_LineElements;
	
	/* public funcs */
	public bool CheckSolution(ref CGuiColLineHandlder col, ref CGuiRowLineHandlder row, int Dimension) {
		if (m_LineElements == null) return false;
		if (!col) return false;
		if (!row) return false;
		if (Dimension <= 0) return false;
		
		foreach (CGuiElement elem in row.m_LineElements) {
			int idx = row.GetIdx(elem);
			if (idx == -1) continue;
			if (idx < Dimension) continue;
			// With Dimension 3, indices 3 to 8 are compared, while 0 to 2 and 9 or higher are
			// skipped.
			if (idx >= Dimension*Dimension) continue;
			
			bool bContains = Contains(elem);
			if (elem.Enabled == bContains) continue;
			
			return false;
		}
		
		foreach (CGuiElement elem in col.m_LineElements) {
			int idx = col.GetIdx(elem);
			if (idx == -1) continue;
			if (idx < Dimension) continue;
			if (idx >= Dimension*Dimension) continue;
			
			bool bContains = Contains(elem);
			if (elem.Enabled == bContains) continue;
			
			return false;
		}
		
		return true;
	}
	
	/// <summary>
	/// Elements are matched by reference in a linear scan of m_LineElements.
	/// </summary>
	public bool Contains(CGuiElement elem) {
		if (!elem) return false;
		
		foreach (CGuiElement solutionElem in m_LineElements) {
			if(solutionElem == elem) {
				return true;
			}
		}
		
		return false;
	}
};
}
