// Stand-in for 2D Toolkit: a text mesh that keeps its text, on the mesh renderer it brings; its size is the character count times the font's line height.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public tk2dFontData font;
	public string text = "";
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public TextAnchor anchor = TextAnchor.LowerLeft;

	public void Init(bool _bForce)
	{
	}

	public void Commit()
	{
	}

	/// <summary>
	/// Width of the longest line and height of all lines, each character and line one line
	/// height of the font, times scale.
	/// </summary>
	public Vector2 GetMeshDimensionsForString(string _Text)
	{
		float size = (font != null) ? font.lineHeight : 32.0f;
		int lines = 0;
		int longest = 0;
		if (!string.IsNullOrEmpty(_Text))
		{
			foreach (string line in _Text.Split('\n'))
			{
				lines++;
				if (line.Length > longest)
				{
					longest = line.Length;
				}
			}
		}
		return new Vector2(longest * size * scale.x, lines * size * scale.y);
	}
}
