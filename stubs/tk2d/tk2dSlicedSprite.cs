// Stand-in for 2D Toolkit: the nine-sliced sprite, sized by dimensions unless in legacy mode.
using UnityEngine;

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public bool legacyMode = false;
	public Vector2 dimensions = new Vector2(50.0f, 50.0f);

	/// <summary>
	/// Border widths as fractions of the sprite.
	/// </summary>
	public float borderLeft = 0.2f;
	public float borderRight = 0.2f;
	public float borderTop = 0.2f;
	public float borderBottom = 0.2f;
}
