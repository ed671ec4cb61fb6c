// Stand-in for 2D Toolkit: the tile map's vertex colours, in chunks like the layers; empty unless set.
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class ColorChannel
	{
		public Color clearColor = Color.white;
		public int numColumns;
		public ColorChunk[] chunks = new ColorChunk[0];

		public bool IsEmpty
		{
			get { return chunks.Length == 0; }
		}

		public ColorChunk GetChunk(int x, int y)
		{
			if (IsEmpty)
			{
				return null;
			}
			return chunks[y * numColumns + x];
		}
	}

	[System.Serializable]
	public class ColorChunk
	{
		/// <summary>
		/// (partitionSizeX + 1) * (partitionSizeY + 1) corner colours.
		/// </summary>
		public Color32[] colors = new Color32[0];
		public bool Dirty;
	}
}
