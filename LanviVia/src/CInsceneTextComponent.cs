using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In-scene text box. The text is wrapped at word breaks to the box width and GetTextDimensions
/// reports the laid-out size, which the speech bubble is sized by. Glyphs are measured with a
/// fixed advance and line height.
/// </summary>
public class CInsceneTextComponent : CInsceneObject
{
	public enum ETextDirection
	{
		LeftToRight,
		RightToLeft
	}

	[SerializeField]
	public float m_fCharWidth = 12.0f;
	[SerializeField]
	public float m_fLineHeight = 24.0f;

	[SerializeField]
	public ETextDirection m_eTextDirection = ETextDirection.LeftToRight;

	private string m_szText = "";
	private List<string> m_Lines = new List<string>();

	public string Text
	{
		get { return m_szText; }
		set
		{
			m_szText = (value == null) ? "" : value;
			Layout();
		}
	}

	public void SetTextDirection(ETextDirection _eDirection)
	{
		m_eTextDirection = _eDirection;
	}

	/// <summary>
	/// Width of the longest laid-out line and the height of all lines.
	/// </summary>
	public Vector2 GetTextDimensions()
	{
		float fWidth = 0.0f;
		foreach (string line in m_Lines)
		{
			fWidth = Mathf.Max(fWidth, line.Length * m_fCharWidth);
		}
		return new Vector2(fWidth, m_Lines.Count * m_fLineHeight);
	}

	protected override void OnResize()
	{
		Layout();
	}

	private void Layout()
	{
		m_Lines.Clear();
		// Line feeds start a new line; a word longer than the box keeps a line of its own.
		int iMaxChars = Mathf.Max(1, (int)(Size.x / m_fCharWidth));
		foreach (string paragraph in m_szText.Split('\n'))
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				if (line.Length > 0 && line.Length + 1 + word.Length > iMaxChars)
				{
					m_Lines.Add(line);
					line = word;
				}
				else
				{
					line = (line.Length > 0) ? line + " " + word : word;
				}
			}
			m_Lines.Add(line);
		}
	}
}
