/*
 * Turns on, both visible and enabled, only the image at the given index and turns off every other
 * one; an out-of-range index turns them all off.
 */
using UnityEngine;

namespace MelveLio{
	[dralaviaCreateWrapperAttribute]
	public class CGuiImageSelector : CGuiElement 
	{
		
	    [SerializeField] public CGuiElement[] m_Images;

		public void SetImageVisible( int idx) 
		{
	        if (m_Images == null) 
			{
	            return;
			}
			
			int i = 0;
	        foreach( CGuiElement e in m_Images ) 
			{
				if( e != null )
				{
					e.RenderActive = e.Enabled = (i == idx);
				}
				i++;
	        }
	    }
	}
}
