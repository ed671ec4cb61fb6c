/*
 * Image element backed by a tk2dSlicedSprite. It overrides component creation so the inherited
 * m_Sprite field holds the sliced sprite, and it resizes either by scaling in legacy mode or by
 * setting the sliced dimensions directly.
 */
using UnityEngine;

public class CGuiImageSliced : CGuiImage
{
    public tk2dSlicedSprite SlicedSprite
    {
        get
        {
            if (m_Sprite == null)
            {
                m_Sprite = gameObject.GetComponent<tk2dSlicedSprite>();
            }
            // The base Sprite getter would return null for this sprite type, so callers use this
            // property instead.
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

    public void SetDimensions( Vector3 _NewSize )
    {
        // Legacy sliced sprites resize through the base scale math; otherwise Size and the sliced
        // dimensions are set to the same value and the vertices are rebuilt immediately.
        if (SlicedSprite.legacyMode)
        {
            ScaleToSize(_NewSize);
        }
        else
        {
            Size = _NewSize;
            SlicedSprite.dimensions = _NewSize;
            UpdateVertices();
        }
    }
}
