/*
 * Sets a serialized array of GUI buttons to visible, enabled, disabled or unselected in one call,
 * and finds buttons in it by reference. Init runs first: it shows every button, disables it and,
 * when m_bDoChecked is set, clears its selection. After that, Play and Disable switch every button
 * on or off. DisableDependOnSelected splits the array by each button's Selected flag.
 */
using UnityEngine;

namespace LanviVia
{
	/// <summary>
	/// Helper class for GameButton arrays
	/// </summary>
	[AddComponentMenu("Minigames/Basic/ButtonHelper")]
	public class CButtonHelper : MonoBehaviour
	{
		#region Public Properties
		/// <summary>
		/// When true, Init also clears the Selected flag of every button.
		/// </summary>
		public bool m_bDoChecked = false;
		public CGuiButton[] m_GameButtons;
		#endregion

		#region Public Methods
		public void Init()
		{
			InitArrayVisible(ref m_GameButtons, true);
			InitArrayEnable(ref m_GameButtons, false);
			if(m_bDoChecked == true)
			{
				InitArrayUnckecked(ref m_GameButtons);
			}
		}

		/// <summary>
		/// Enables all buttons.
		/// </summary>
		public void Play()
		{
			InitArrayEnable(ref m_GameButtons, true);
		}
		
		/// <summary>
		/// Disables all buttons.
		/// </summary>
		public void Disable()
		{
			InitArrayEnable(ref m_GameButtons, false);
		}
		
		/// <summary>
		/// Buttons whose Selected equals bSelected are disabled, and all others are enabled. With
		/// true, the selected buttons lock and the unselected ones become clickable.
		/// </summary>
		public void DisableDependOnSelected(bool bSelected)
		{
			InitArrayEnableDependOnSelected(ref m_GameButtons, false, bSelected);
		}
		#endregion
		
		#region Private Methods
		/// <summary>
		/// Inits the array unckecked.
		/// </summary>
		private static void InitArrayUnckecked(ref CGuiButton[] arry)
		{
			if(arry == null)
				return;
			
			foreach(CGuiButton btn in arry)
			{
				if(btn != null)
					btn.Selected = false;
			}
		}
		
		/// <summary>
		/// Inits the array visible.
		/// </summary>
		private static void InitArrayVisible(ref CGuiButton[] arry, bool bVisible)
		{
			if(arry == null)
				return;
			
			foreach(CGuiButton btn in arry)
			{
				if(btn != null)
					btn.RenderActive = bVisible;
			}
		}
		
		/// <summary>
		/// Inits the array enable.
		/// </summary>
		private static void InitArrayEnable(ref CGuiButton[] arry, bool bEnabled)
		{
			if(arry == null)
				return;
			
			foreach(CGuiButton btn in arry)
			{
				if(btn != null)
				{
					// Enabled and m_eState are always set together: enabled maps to STATE_NORMAL
					// and disabled to STATE_DISABLED.
					btn.Enabled = bEnabled;
					btn.m_eState = (bEnabled == true ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED);
				}
			}
		}
		
		private static void InitArrayEnableDependOnSelected(ref CGuiButton[] arry, bool bEnabled, bool bSelected)
		{
			if(arry == null)
				return;
			
			bool bTarget;
			foreach(CGuiButton btn in arry)
			{
				if(btn != null)
				{
					bTarget = (btn.Selected == bSelected);
					if(bTarget == true)
					{
						btn.Enabled = bEnabled;
						btn.m_eState = (bEnabled == true ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED);
					}
					else //invert
					{
						btn.Enabled = !bEnabled;
						btn.m_eState = (!bEnabled == true ? CStateObjects.EState.STATE_NORMAL : CStateObjects.EState.STATE_DISABLED);
					}
				}
			}
		}
		#endregion
		
		#region Public Methods
		/// <summary>
		/// Contains the specified button.
		/// </summary>
		public bool Contains(CGuiButton but)
		{
			if(but == null)
				return false;
			
			foreach(CGuiButton button in m_GameButtons)
			{
				if(button == but)
					return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Gets the index.
		/// </summary>
		/// <returns>
		/// The index.
		/// </returns>
		public int GetIdx(CGuiButton but)
		{
			// Returns the first position that holds this reference, counting null slots as well,
			// or -1 when the button is null or not in the array.
			if(but == null)
				return -1;
			
			int i = 0;
			foreach(CGuiButton button in m_GameButtons)
			{
				if(button == but)
					return i;
				
				++i;
			}
			
			return -1;
		}
		#endregion
	}
}
