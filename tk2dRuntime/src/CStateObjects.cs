using UnityEngine;

/// <summary>
/// The objects a button shows for each of its states; a state without an object shows nothing.
/// </summary>
[System.Serializable]
public class CStateObjects
{
	/// <summary>
	/// The order matters: CGuiButton indexes its scale table by it and loops from STATE_DISABLED up
	/// to STATE_EOL.
	/// </summary>
	public enum EState
	{
		STATE_DISABLED,
		STATE_NORMAL,
		STATE_OVER,
		STATE_PRESSED,
		STATE_ALERT,
		STATE_EOL,

		/// <summary>
		/// Lowest state that counts as hovered (CGuiManager.IsAnyButtonOver).
		/// </summary>
		STATE_OVER_NORMAL = STATE_OVER
	}

	public GameObject m_Disabled;
	public GameObject m_Normal;
	public GameObject m_Over;
	public GameObject m_Pressed;
	public GameObject m_Alert;

	public GameObject this[EState _eState]
	{
		get
		{
			switch (_eState)
			{
			case EState.STATE_DISABLED:
				return m_Disabled;
			case EState.STATE_NORMAL:
				return m_Normal;
			case EState.STATE_OVER:
				return m_Over;
			case EState.STATE_PRESSED:
				return m_Pressed;
			case EState.STATE_ALERT:
				return m_Alert;
			}
			return null;
		}
	}
}
