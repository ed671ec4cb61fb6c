// Stand-in for 2D Toolkit: per-tile data, with the maker's flag value (place function, group and connect id bits).
[System.Serializable]
public class TileInfo
{
	/// <summary>
	/// Added by the maker: bits 16-23 place function, 8-15 group, 24-27 connect id.
	/// </summary>
	public int flagVal = 0;
}
