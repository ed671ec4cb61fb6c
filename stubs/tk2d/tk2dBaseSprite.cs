// Stand-in for 2D Toolkit: the sprite base (collection, sprite id, colour, scale and the maker's AnchorOffset), on the mesh renderer it brings; nothing is drawn.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public int spriteId;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	/// <summary>
	/// Added by the maker: offset of the vertices from the pivot, in unscaled sprite units.
	/// </summary>
	public Vector3 AnchorOffset;

	public tk2dSpriteDefinition GetCurrentSpriteDef()
	{
		if (collection == null || collection.spriteDefinitions == null || spriteId < 0 || spriteId >= collection.spriteDefinitions.Length)
		{
			return null;
		}
		return collection.spriteDefinitions[spriteId];
	}

	public virtual void UpdateVertices()
	{
	}

	public void UpdateColors()
	{
	}

	public void MakePixelPerfect()
	{
	}
}
