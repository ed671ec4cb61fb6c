/*
 * Wraps a tk2d sprite on the same GameObject as an in-scene object, keeping the base Size and
 * alignment in step with the sprite's scale and anchor offset. Start finds or adds the sprite
 * component. RecalculateSize derives Size from the sprite definition's corner positions, and the
 * ScaleTo methods rescale the sprite against m_vSize. UpdateVertices turns the alignment into an
 * anchor offset in unscaled sprite units. Visibility is switched through the MeshRenderer only, so
 * the GameObject stays active.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class CInsceneImage : CInsceneObject
{
	protected tk2dBaseSprite m_Sprite;

	/// <summary>
	/// Lazily looks up a tk2dSprite only, so a sprite of another type must be assigned to m_Sprite
	/// by the subclass or through the setter.
	/// </summary>
	public tk2dBaseSprite Sprite
	{
		get
		{
			if (m_Sprite == null)
			{
				m_Sprite = gameObject.GetComponent<tk2dSprite>();
			}
			return m_Sprite;
		}
		set
		{
			m_Sprite = value;
		}
	}

	public void RecalculateSize()
	{
		if (m_Sprite == null)
		{
			return;
		}
		// Width is positions[1].x minus positions[0].x and height is positions[2].y minus
		// positions[1].y, each times the sprite scale; e.g. corners at x -32 and 32 with scale.x 2
		// give Size.x 128, and depth is forced to 0.
		tk2dSpriteDefinition spriteDef = m_Sprite.collection.spriteDefinitions[m_Sprite.spriteId];
		if (spriteDef != null && spriteDef.positions.Length >= 4)
		{
			Vector3 size = Vector3.one;
			size.x = (spriteDef.positions[1].x - spriteDef.positions[0].x) * m_Sprite.scale.x;
			size.y = (spriteDef.positions[2].y - spriteDef.positions[1].y) * m_Sprite.scale.y;
			size.z = 0f;
			Size = size;
		}
	}

	public void InstantiateMesh()
	{
		// Assigns a new copy of the shared mesh to this filter, so later edits through this
		// filter's mesh leave the shared asset as it was.
		GetComponent<MeshFilter>().mesh = UnityEngine.Object.Instantiate<Mesh>(GetComponent<MeshFilter>().sharedMesh);
	}

	public override void Start()
	{
		// Runs before base.Start so m_Sprite is already set when the base start-up logic runs.
		CheckAndAddComponent();
		base.Start();
	}

	protected virtual void CheckAndAddComponent()
	{
		m_Sprite = gameObject.GetComponent<tk2dSprite>();
		if (m_Sprite == null)
		{
			m_Sprite = gameObject.AddComponent<tk2dSprite>();
		}
	}

	/// <summary>
	/// Both axes are multiplied by the width ratio, so the aspect is kept; m_vSize.x must be
	/// non-zero, and m_vSize is not updated here.
	/// </summary>
	public void ScaleToHSize(float _fSizeH)
	{
		float factor = _fSizeH / m_vSize.x;
		m_Sprite.scale *= factor;
	}

	public void ScaleToVSize(float _fSizeV)
	{
		float factor = _fSizeV / m_vSize.y;
		m_Sprite.scale *= factor;
	}

	/// <summary>
	/// RecalculateSize runs first, then each axis scale is multiplied by target over m_vSize on
	/// that axis; e.g. m_vSize 100x50 and target 200x50 double scale.x and leave scale.y, after
	/// which Size takes the target.
	/// </summary>
	public void ScaleToSize(Vector2 _NewSize)
	{
		RecalculateSize();
		float factorX = _NewSize.x / m_vSize.x;
		float factorY = _NewSize.y / m_vSize.y;
		Vector3 scale = m_Sprite.scale;
		scale.x *= factorX;
		scale.y *= factorY;
		m_Sprite.scale = scale;
		Size = _NewSize;
	}

	public override void UpdateVertices()
	{
		if (m_Sprite != null)
		{
			// The offset from GetRelativeAnchor is divided per axis by the sprite scale so it is
			// stored in unscaled units; e.g. 64 with scale 2 becomes 32.
			m_Sprite.AnchorOffset = GetRelativeAnchor();
			m_Sprite.AnchorOffset = new Vector3(m_Sprite.AnchorOffset.x / m_Sprite.scale.x, m_Sprite.AnchorOffset.y / m_Sprite.scale.y, m_Sprite.AnchorOffset.z / m_Sprite.scale.z);
			m_Sprite.UpdateVertices();
		}
	}

	public override Vector3 GetRelativeAnchor()
	{
		// Left gives +half width, Right -half width, Top -half height and Bottom +half height, and
		// any other alignment leaves that axis at 0; e.g. Size 200x100 with Left and Top gives
		// (100, -50, 0).
		float x = 0f;
		float y = 0f;
		switch (AlignH)
		{
		case EAlignH.Left:
			x = Size.x * 0.5f;
			break;
		case EAlignH.Right:
			x = Size.x * -0.5f;
			break;
		}
		switch (AlignV)
		{
		case EAlignV.Top:
			y = Size.y * -0.5f;
			break;
		case EAlignV.Bottom:
			y = Size.y * 0.5f;
			break;
		}
		return new Vector3(x, y, 0f);
	}

	/// <summary>
	/// Pixel size is boundsData[1] divided by the definition's texel size, times the sprite scale;
	/// if any of the four inputs is zero, zero is returned instead.
	/// </summary>
	public virtual Vector2 GetPixelUnits()
	{
		if (m_Sprite == null)
		{
			return Vector2.zero;
		}
		tk2dBaseSprite sprite = m_Sprite;
		tk2dSpriteDefinition currentSpriteDef = sprite.GetCurrentSpriteDef();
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
			return new Vector2(pixelSize.x * sprite.scale.x, pixelSize.y * sprite.scale.y);
		}
		Vector2 result = Vector2.zero;
		return result;
	}

	/// <summary>
	/// Same texel-based derivation as GetPixelUnits but without the sprite scale, falling back to
	/// one instead of zero; the Vector3 keeps only x and y on return.
	/// </summary>
	public Vector2 GetPixelMultiplier()
	{
		if (m_Sprite == null)
		{
			return Vector2.one;
		}
		tk2dBaseSprite sprite = m_Sprite;
		tk2dSpriteDefinition currentSpriteDef = sprite.GetCurrentSpriteDef();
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
			return pixelSize;
		}
		Vector2 result = Vector2.one;
		return result;
	}

	/// <summary>
	/// Only rendering is toggled, and IsActive reports false when there is no MeshRenderer.
	/// </summary>
	public override void SetActive(bool bActive)
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.enabled = bActive;
		}
	}

	public bool IsActive()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		return meshRenderer != null && meshRenderer.enabled;
	}
}
