// Stand-in for 2D Toolkit: the tile map with the maker's additions (spacing, sprite remapping, tile infos, weld tolerance).
using UnityEngine;
using tk2dRuntime.TileMap;

public class tk2dTileMap : MonoBehaviour
{
	public tk2dTileMapData data;
	public tk2dSpriteCollectionData spriteCollection;

	public int width = 128;
	public int height = 128;
	public int partitionSizeX = 32;
	public int partitionSizeY = 32;

	public bool serializeRenderData = false;

	public Layer[] Layers = new Layer[0];
	public ColorChannel ColorChannel = new ColorChannel();

	/// <summary>
	/// Added by the maker: tile positions are multiplied by it.
	/// </summary>
	public float m_SpacingFactor = 1.0f;

	/// <summary>
	/// Added by the maker: collider vertices closer than this are welded.
	/// </summary>
	public float m_ColliderWeldTolerance = 0.0001f;

	[SerializeField]
	private int[] m_SpriteDefinitionRemapping;

	/// <summary>
	/// Added by the maker: the sprite definition drawn for a tile id; one to one unless set.
	/// </summary>
	public int[] SpriteDefinitionRemapping
	{
		get
		{
			int count = (spriteCollection != null) ? spriteCollection.spriteDefinitions.Length : 0;
			if (m_SpriteDefinitionRemapping == null || m_SpriteDefinitionRemapping.Length < count)
			{
				m_SpriteDefinitionRemapping = new int[count];
				for (int i = 0; i < count; i++)
				{
					m_SpriteDefinitionRemapping[i] = i;
				}
			}
			return m_SpriteDefinitionRemapping;
		}
	}

	/// <summary>
	/// Added by the maker: the tile infos of the map data, one per tile id.
	/// </summary>
	public TileInfo[] GetTileInfos()
	{
		if (data == null || data.tileInfo == null)
		{
			return new TileInfo[0];
		}
		return data.tileInfo;
	}

	public TileInfo GetTileInfoForTileId(int tileId)
	{
		TileInfo[] infos = GetTileInfos();
		if (tileId < 0 || tileId >= infos.Length)
		{
			return null;
		}
		return infos[tileId];
	}

	public Mesh GetOrCreateMesh()
	{
		return new Mesh();
	}

	public void TouchMesh(Mesh mesh)
	{
	}
}
