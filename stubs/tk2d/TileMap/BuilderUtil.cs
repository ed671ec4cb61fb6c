// Stand-in for 2D Toolkit: the tile map's render-data helpers (loop order, chunk objects).
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	public static class BuilderUtil
	{
		public static void GetLoopOrder(tk2dTileMapData.SortMethod sortMethod, int w, int h, out int x0, out int x1, out int dx, out int y0, out int y1, out int dy)
		{
			bool bRight = (sortMethod == tk2dTileMapData.SortMethod.BottomRight || sortMethod == tk2dTileMapData.SortMethod.TopRight);
			bool bTop = (sortMethod == tk2dTileMapData.SortMethod.TopLeft || sortMethod == tk2dTileMapData.SortMethod.TopRight);
			x0 = bRight ? w - 1 : 0;
			x1 = bRight ? -1 : w;
			dx = bRight ? -1 : 1;
			y0 = bTop ? h - 1 : 0;
			y1 = bTop ? -1 : h;
			dy = bTop ? -1 : 1;
		}

		/// <summary>
		/// Gives every non-empty chunk an object with a mesh filter and renderer under the map,
		/// placed at the chunk's first tile.
		/// </summary>
		public static void CreateRenderData(tk2dTileMap tileMap, bool editMode)
		{
			for (int l = 0; l < tileMap.Layers.Length; l++)
			{
				Layer layer = tileMap.Layers[l];
				for (int y = 0; y < layer.numRows; y++)
				{
					for (int x = 0; x < layer.numColumns; x++)
					{
						SpriteChunk chunk = layer.GetChunk(x, y);
						if (chunk.IsEmpty || chunk.gameObject != null)
						{
							continue;
						}
						GameObject go = new GameObject("Chunk " + l + " " + x + " " + y);
						go.transform.parent = tileMap.transform;
						go.transform.localPosition = new Vector3(x * layer.divX * tileMap.data.tileSize.x, y * layer.divY * tileMap.data.tileSize.y, 0.0f) * tileMap.m_SpacingFactor;
						go.AddComponent<MeshFilter>();
						go.AddComponent<MeshRenderer>();
						chunk.gameObject = go;
					}
				}
			}
		}
	}
}
