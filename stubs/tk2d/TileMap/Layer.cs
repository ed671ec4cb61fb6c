// Stand-in for 2D Toolkit: one tile-map layer, split into chunks of partition size, with the maker's four-argument SetTile.
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class Layer
	{
		public int divX;
		public int divY;
		public int numColumns;
		public int numRows;
		public SpriteChunk[] chunks;

		public Layer(int width, int height, int divX, int divY)
		{
			this.divX = divX;
			this.divY = divY;
			numColumns = (width + divX - 1) / divX;
			numRows = (height + divY - 1) / divY;
			chunks = new SpriteChunk[numColumns * numRows];
			for (int i = 0; i < chunks.Length; i++)
			{
				chunks[i] = new SpriteChunk();
			}
		}

		public bool IsEmpty
		{
			get
			{
				foreach (SpriteChunk chunk in chunks)
				{
					if (!chunk.IsEmpty)
					{
						return false;
					}
				}
				return true;
			}
		}

		public SpriteChunk GetChunk(int x, int y)
		{
			return chunks[y * numColumns + x];
		}

		/// <summary>
		/// The chunk holding tile (x, y) and the tile's index inside it.
		/// </summary>
		public SpriteChunk FindChunkAndCoordinate(int x, int y, out int offset)
		{
			offset = (y % divY) * divX + (x % divX);
			return GetChunk(x / divX, y / divY);
		}

		/// <summary>
		/// -1 for no tile.
		/// </summary>
		public int GetTile(int x, int y)
		{
			int offset;
			SpriteChunk chunk = FindChunkAndCoordinate(x, y, out offset);
			if (chunk.IsEmpty)
			{
				return -1;
			}
			return chunk.spriteIds[offset];
		}

		/// <summary>
		/// Sets the tile and its orientation (SpriteChunk.Orientation bits); an empty chunk gets
		/// its arrays first.
		/// </summary>
		public void SetTile(int x, int y, int tile, int orientation)
		{
			int offset;
			SpriteChunk chunk = FindChunkAndCoordinate(x, y, out offset);
			if (chunk.IsEmpty)
			{
				chunk.spriteIds = new int[divX * divY];
				chunk.spriteOrientations = new int[divX * divY];
				for (int i = 0; i < chunk.spriteIds.Length; i++)
				{
					chunk.spriteIds[i] = -1;
				}
			}
			chunk.spriteIds[offset] = tile;
			chunk.spriteOrientations[offset] = orientation;
			chunk.Dirty = true;
		}

		/// <summary>
		/// Chunks without any tile become empty.
		/// </summary>
		public void Optimize()
		{
			foreach (SpriteChunk chunk in chunks)
			{
				if (chunk.IsEmpty)
				{
					continue;
				}
				bool bUsed = false;
				foreach (int id in chunk.spriteIds)
				{
					if (id != -1)
					{
						bUsed = true;
						break;
					}
				}
				if (!bUsed)
				{
					chunk.spriteIds = new int[0];
					chunk.spriteOrientations = new int[0];
				}
			}
		}
	}
}
