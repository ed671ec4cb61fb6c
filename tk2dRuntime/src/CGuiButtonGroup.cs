using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps one button selected at a time within a list of member buttons; selection is tracked
/// separately from membership.
/// </summary>
public class CGuiButtonGroup : CGuiElement {

	/// <summary>
	/// Buttons (affected).
	/// </summary>
	private List<CGuiButton> m_Buttons = new List<CGuiButton>(8);
	
	/// <summary>
	/// Selected button (reference).
	/// </summary>
	private CGuiButton m_SelectedButton = null;

	/// <summary>
	/// Maximal recursion depth value.
	/// </summary>
	[SerializeField]
	private int m_iMaxDepth = 5;

	/// <summary>
	/// Selects the specified button and unselects the previous selected one.
	/// </summary>
	/// <param name="_Button">Button.</param>
	public void	Select(CGuiButton _Button)
	{
		// The previous selection is cleared first, so at most one button has Selected set at any
		// time.
		if(null != m_SelectedButton)
		{
			m_SelectedButton.Selected = false;
		}
		
		// The new button is stored even if it was never added to Buttons; a null argument fails
		// when Selected is set on it.
		m_SelectedButton = _Button;
		m_SelectedButton.Selected = true;
	}

	/// <summary>
	/// Gets the current selected button.
	/// </summary>
	/// <returns>The current selected button.</returns>
	public CGuiButton GetSelected()
	{
		// Null until Select has been called.
		return m_SelectedButton;
	}
	
	/// <summary>
	/// Buttons list.
	/// </summary>
	/// <value>The buttons.</value>
	public List<CGuiButton> Buttons
	{
		// Replacing the list keeps the current selection, even if that button is not in the new
		// list.
		set { m_Buttons = value; }
		get { return m_Buttons; }
	}

	/// <summary>
	/// Add button.
	/// </summary>
	/// <param name="_Button">Button.</param>
	public bool AddButton(CGuiButton _Button, int _iDepth)
	{
		// A depth above MaxDepth is rejected, and the button is not added.
		if(_iDepth > m_iMaxDepth)
		{
			return false;
		}

		// Membership is compared by reference, so a button already in the list is never added
		// twice.
		foreach(CGuiButton _curr in this.Buttons)
		{
			if(_curr == _Button)
			{
				return false;
			}
		}

		// Buttons keep the order in which they were added.
		Buttons.Add(_Button);
		return true;
	}

	/// <summary>
	/// Maximal recursion depth value.
	/// </summary>
	/// <value>The max depth.</value>
	public int MaxDepth
    {
        set { m_iMaxDepth = value; }
        get { return m_iMaxDepth; }
    }
}

public interface CGuiButtonGroupCallback
{
	/// <summary>
	/// Raises the selection event.
	/// </summary>
	/// <param name="_Button">Button.</param>
	/// <param name="_bSelected">If set to <c>true</c> selected.</param>
	void OnSelection(CGuiButton _Button, bool _bSelected);
}
