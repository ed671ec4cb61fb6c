using UnityEngine;

/// <summary>
/// Element that ends the way up of button events: it hands them to its IGuiCallbackReceiver (for
/// a screen, the logic it registered with).
/// </summary>
public class CGuiCallbackReceiver : CGuiElement
{
	private IGuiCallbackReceiver m_GuiCallbackReceiver;

	public IGuiCallbackReceiver GuiCallbackReceiver
	{
		get { return m_GuiCallbackReceiver; }
		set { m_GuiCallbackReceiver = value; }
	}

	public override void OnGuiButtonEvent(CGuiButton _Button, CStateObjects.EState _eState, string _EventIdentifier)
	{
		if (m_GuiCallbackReceiver != null)
		{
			m_GuiCallbackReceiver.OnGuiButtonEvent(_Button, _eState, _EventIdentifier);
		}
	}
}
