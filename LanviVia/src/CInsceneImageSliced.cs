/*
 * Specialises the in-scene image for a tk2dSlicedSprite, whose size comes either from scaling or
 * from its dimensions field. SetDimensions and GetPixelUnits branch on the sprite's legacyMode: in
 * legacy mode the inherited scale-based path is used, otherwise dimensions are written and read
 * directly.
 */
using UnityEngine;

public class CInsceneImageSliced : CInsceneImage
{
	/// <summary>
	/// Lazily finds a sliced sprite; the result is null if m_Sprite already holds a sprite of
	/// another type.
	/// </summary>
	public tk2dSlicedSprite SlicedSprite
	{
		get
		{
			if (m_Sprite == null)
			{
				m_Sprite = gameObject.GetComponent<tk2dSlicedSprite>();
			}
			return m_Sprite as tk2dSlicedSprite;
		}
		set
		{
			m_Sprite = value;
		}
	}

	protected override void CheckAndAddComponent()
	{
		m_Sprite = gameObject.GetComponent<tk2dSlicedSprite>();
		if (m_Sprite == null)
		{
			m_Sprite = gameObject.AddComponent<tk2dSlicedSprite>();
		}
	}

	public override void UpdateVertices()
	{
		if (m_Sprite != null)
		{
			m_Sprite.AnchorOffset = GetRelativeAnchor();
			m_Sprite.AnchorOffset = new Vector3(m_Sprite.AnchorOffset.x / m_Sprite.scale.x, m_Sprite.AnchorOffset.y / m_Sprite.scale.y, m_Sprite.AnchorOffset.z / m_Sprite.scale.z);
			m_Sprite.UpdateVertices();
		}
	}

	/// <summary>
	/// In non-legacy mode Size and dimensions get the same value before UpdateVertices, so the
	/// anchor offset is computed from the new size; in legacy mode ScaleToSize rescales instead.
	/// </summary>
	public void SetDimensions(Vector3 _NewSize)
	{
		if (SlicedSprite.legacyMode)
		{
			ScaleToSize(_NewSize);
			return;
		}
		base.Size = _NewSize;
		SlicedSprite.dimensions = _NewSize;
		UpdateVertices();
	}

	/// <summary>
	/// Returns zero when there is no sprite or it is not sliced. Dimensions are returned only when
	/// the texel-based size can be derived; otherwise the result is zero in either mode.
	/// </summary>
	public override Vector2 GetPixelUnits()
	{
		if (m_Sprite == null)
		{
			return Vector2.zero;
		}
		tk2dSlicedSprite slicedSprite = m_Sprite as tk2dSlicedSprite;
		if (slicedSprite == null)
		{
			return Vector2.zero;
		}
		tk2dSpriteDefinition currentSpriteDef = slicedSprite.GetCurrentSpriteDef();
		Vector3 bounds = currentSpriteDef.boundsData[1];
		Vector3 pixelSize = new Vector3(0f, 0f);
		bool noPixelSize = true;
		if (currentSpriteDef.texelSize.x != 0f && currentSpriteDef.texelSize.y != 0f && bounds.x != 0f && bounds.y != 0f)
		{
			pixelSize = new Vector3(bounds.x / currentSpriteDef.texelSize.x, bounds.y / currentSpriteDef.texelSize.y, 1f);
			noPixelSize = false;
		}
		if (!noPixelSize)
		{
			if (slicedSprite.legacyMode)
			{
				return new Vector2(pixelSize.x * slicedSprite.scale.x, pixelSize.y * slicedSprite.scale.y);
			}
			return slicedSprite.dimensions;
		}
		Vector2 result = Vector2.zero;
		return result;
	}
}
