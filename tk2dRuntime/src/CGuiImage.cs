/*
 * Renders a GUI element through a tk2d sprite on the same GameObject and keeps the element's Size
 * in step with that sprite. Start makes sure a sprite component exists before the base setup runs.
 * RecalculateSize derives Size from the sprite definition's corner positions and the sprite's
 * scale. The scale methods change the sprite scale so that its size matches a target.
 * UpdateVertices pushes the element's anchor into the sprite and then rebuilds the sprite's
 * vertices.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CGuiImage : CGuiElement
{
    /// <summary>
    /// Cached sprite, filled by CheckAndAddComponent during Start or lazily by the Sprite getter;
    /// subclasses store other sprite types here.
    /// </summary>
    protected tk2dBaseSprite m_Sprite;

    public tk2dSprite Sprite
    {
        get 
        {
            if (m_Sprite == null)
            {
                m_Sprite = gameObject.GetComponent<tk2dSprite>();
            }
            // The 'as' cast yields null when the cached sprite is some other tk2dBaseSprite type,
            // such as the sliced sprite stored by CGuiImageSliced.
            return m_Sprite as tk2dSprite;
        }
        set
        {
            m_Sprite = value;
        }
    }

    public void RecalculateSize()
    {
        if (m_Sprite != null)
        {
            tk2dSpriteDefinition def = m_Sprite.collection.spriteDefinitions[m_Sprite.spriteId];

            if (def != null && def.positions.Length >= 4)
            {
                Vector3 size = new Vector3();

                // Width is corner 1 minus corner 0 on x, and height is corner 2 minus corner 1 on
                // y, each times the sprite scale; corners at x 0 and 64 with scale.x 2 give a
                // width of 128.
                size.x = (def.positions[1].x - def.positions[0].x) * m_Sprite.scale.x;
                size.y = (def.positions[2].y - def.positions[1].y) * m_Sprite.scale.y;
                size.z = 0;

                Size = size;
            }
        }
    }

	public void InstantiateMesh()
	{
		// Replaces the filter's mesh with a clone of the shared mesh, so later edits to this
		// object's mesh leave other users of the shared mesh unchanged.
		GetComponent<MeshFilter>().mesh = UnityEngine.Object.Instantiate(GetComponent<MeshFilter>().sharedMesh) as Mesh;
	}

    public override void Start()
    {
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

    public void ScaleToHSize(float _fSizeH)
    {
        // Uses the stored m_vSize without recalculating it and scales every axis by the same
        // factor: a width of 100 and a target of 50 halve the whole scale. Size itself is not
        // updated here.
        float scaleX = _fSizeH / m_vSize.x;
        m_Sprite.scale = m_Sprite.scale * scaleX;
    }

    public void ScaleToVSize(float _fSizeV)
    {
        float scaleY = _fSizeV / m_vSize.y;
        m_Sprite.scale = m_Sprite.scale * scaleY;
    }

    public void ScaleToSize(Vector2 _NewSize)
    {
        // Size is refreshed first so the ratios use the sprite's current size; scale.z is left
        // unchanged. For example, 100x50 resized to 200x50 doubles scale.x and keeps scale.y.
        RecalculateSize();

        float scaleX = _NewSize.x / m_vSize.x;
        float scaleY = _NewSize.y / m_vSize.y;
        Vector3 scale = m_Sprite.scale;
        scale.x = scale.x * scaleX;
        scale.y = scale.y * scaleY;
        m_Sprite.scale = scale;
        Size = _NewSize;
    }

    public override void UpdateVertices()
    {
        if (m_Sprite != null)
        {
            m_Sprite.AnchorOffset = GetRelativeAnchor();
            // Divides the anchor offset by the sprite scale on each axis, so an anchor of (10,0,0)
            // with a scale of (2,1,1) becomes (5,0,0).
            m_Sprite.AnchorOffset = new Vector3(m_Sprite.AnchorOffset.x / m_Sprite.scale.x, m_Sprite.AnchorOffset.y / m_Sprite.scale.y, m_Sprite.AnchorOffset.z / m_Sprite.scale.z);
            m_Sprite.UpdateVertices();
        }
    }
}
