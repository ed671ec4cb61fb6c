// Stand-in for 2D Toolkit: the tile map's settings (tile size and type, sort order, prefabs, layer settings, tile infos).
using UnityEngine;

[System.Serializable]
public class tk2dTileMapData
{
	public enum SortMethod
	{
		BottomLeft,
		TopLeft,
		BottomRight,
		TopRight
	}

	public enum TileType
	{
		Rectangular,
		Isometric
	}

	public Vector3 tileSize = Vector3.one;
	public TileType tileType = TileType.Rectangular;
	public SortMethod sortMethod = SortMethod.BottomLeft;
	public Object[] tilePrefabs = new Object[0];
	public LayerInfo[] Layers = new LayerInfo[0];
	public TileInfo[] tileInfo = new TileInfo[0];

	public int NumLayers
	{
		get { return Layers.Length; }
	}

	/// <summary>
	/// Isometric maps shift every other row by half a tile.
	/// </summary>
	public void GetTileOffset(out float x, out float y)
	{
		x = (tileType == TileType.Isometric) ? 0.5f : 0.0f;
		y = 0.0f;
	}
}

[System.Serializable]
public class LayerInfo
{
	public bool useColor = true;
	public bool generateCollider = true;
	public bool skipMeshGeneration = false;

	/// <summary>
	/// Added by the maker: render queue of the layer's chunk materials.
	/// </summary>
	public int m_RenderQueue = 3000;
}
