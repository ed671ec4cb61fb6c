/*
 * Switches on every GUI element in its line list, setting both Enabled and RenderActive, when Init
 * is called.
 */
using UnityEngine;

namespace LanviVia{
	[AddComponentMenu("Minigames/SplitObjects/CherryLineHandler")]
	public class CCherryLineHandler : MonoBehaviour {
	
		public CGuiElement[] m_LineElements;
		
		// Use this for initialization
		public void Init (){
	
			InitArrayEnable(ref m_LineElements,true);
		}
	
	    private void InitArrayEnable(ref CGuiElement[] arry, bool bEnabled)
	    {
	        // A null array is ignored.
	        if (arry == null)
	        {
	            return;
	        }
	        foreach (CGuiElement elem in arry)
	        {
	           SetElementEnabled(elem, bEnabled);
	        }
	    }

	    private void SetElementEnabled(CGuiElement elem, bool bEnabled)
	    {
	        // Null or destroyed elements are skipped through Unity's object-to-bool conversion.
	        if (!elem) return;
	        elem.Enabled = elem.RenderActive = bEnabled;
	    }
	}
}
