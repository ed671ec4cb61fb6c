using UnityEngine;

/// <summary>
/// Text box whose text can come from the localisation by id.
/// </summary>
public class CGuiTextComponent : CGuiTextBox
{
	/// <summary>
	/// Loca id shown from Start; -1 keeps the text as it is.
	/// </summary>
	[SerializeField]
	private int m_iLocaId = -1;

	public int LocaId
	{
		set
		{
			m_iLocaId = value;
			Text = CDralaviaLocaManager.GetInstance().Get(value);
		}
	}

	public override void Start()
	{
		base.Start();
		if (m_iLocaId >= 0)
		{
			LocaId = m_iLocaId;
		}
	}
}
