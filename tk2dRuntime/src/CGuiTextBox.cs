using UnityEngine;

/// <summary>
/// GUI element showing a tk2d text mesh.
/// </summary>
public class CGuiTextBox : CGuiElement
{
	public tk2dTextMesh m_TextMesh;

	public string Text
	{
		get
		{
			return TextMesh.text;
		}
		set
		{
			TextMesh.text = value;
			TextMesh.Commit();
		}
	}

	/// <summary>
	/// Size of the current text as the text mesh lays it out.
	/// </summary>
	public Vector2 GetTextDimensions()
	{
		return TextMesh.GetMeshDimensionsForString(TextMesh.text);
	}

	/// <summary>
	/// The text mesh on this object, added when there is none.
	/// </summary>
	private tk2dTextMesh TextMesh
	{
		get
		{
			if (m_TextMesh == null)
			{
				m_TextMesh = gameObject.GetComponent<tk2dTextMesh>();
				if (m_TextMesh == null)
				{
					m_TextMesh = gameObject.AddComponent<tk2dTextMesh>();
				}
			}
			return m_TextMesh;
		}
	}
}
