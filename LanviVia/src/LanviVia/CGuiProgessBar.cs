/*
 * Shows a progress value between 0 and 1 by scaling one GUI element and sliding another along one
 * axis. Init caches the sliding element's size and resets to 0, and SetProgressValue clamps the
 * value and redraws.
 */
using UnityEngine;

namespace LanviVia
{
	[dralaviaCreateWrapperAttribute]
	public class CGuiProgessBar : CGuiElement 
	{
		public CGuiElement m_ProgressElementScale;
		public CGuiElement m_ProgressElementPos;
		
		public bool m_bVertical;

		Vector2     m_vProgressSize = new Vector2(0,0);
		
		private float m_fProgressValue;
		
		
		public override void Start () 
		{	base.Start();
			Init();
		}


		public void Init()
		{
			if ( m_ProgressElementPos != null )
			{
				// The size is read only here, so later size changes take effect only after calling
				// Init again.
				m_vProgressSize = m_ProgressElementPos.Size;
			}
			Reset();
		}
	
		public void Reset() 
		{	
			m_fProgressValue = 0.0f;
			UpdateProgressDisplay();
		}
		
		public void SetProgressValue( float value )
		{
			m_fProgressValue = Mathf.Clamp(value, 0.0f, 1.0f);
			UpdateProgressDisplay();
		}
	
		private void UpdateProgressDisplay() 
		{
			if ( m_ProgressElementPos != null )
			{
				// For a size of 200, a value of 0 gives -100, 0.5 gives -50 and 1 gives 0. When
				// vertical, that result goes to the x position; otherwise its negation goes to y.
				float progressWithOrHeight = m_bVertical?m_vProgressSize.x:m_vProgressSize.y;
				
				float progressWidthOrHeightHalf = progressWithOrHeight*0.5f;
				
				float progressHalfZero = progressWithOrHeight*m_fProgressValue*0.5f;
				
				float progressHalfZeroCenter = progressHalfZero-progressWidthOrHeightHalf;
				
				if (m_bVertical)
				{
					m_ProgressElementPos.transform.localPosition = new Vector3( 	progressHalfZeroCenter, 
					                                                          	0,
					                                                          	0);	
				}else{
					m_ProgressElementPos.transform.localPosition = new Vector3( 0, 
					                                                          	-progressHalfZeroCenter,
					                                                          	0);	
				}
			}
			// Scales x when m_bVertical is set and y otherwise, matching the axis moved above.
			if ( m_ProgressElementScale != null )
			{
				
				if (m_bVertical)
				{
					m_ProgressElementScale.transform.localScale = new Vector3( 	m_fProgressValue, 
					                                                          	1, 1);
				}
				else{
				
					m_ProgressElementScale.transform.localScale = new Vector3( 	1, 
                                                          						m_fProgressValue, 1);
				}
			}
		}
	}
}
