// Stand-in for 2D Toolkit: a chunk of tile ids with the maker's per-tile orientations, its mesh and collider.
using UnityEngine;

namespace tk2dRuntime.TileMap
{
	[System.Serializable]
	public class SpriteChunk
	{
		/// <summary>
		/// Bits 0-1 flip, bits 2-3 rotate.
		/// </summary>
		public enum Orientation
		{
			Original = 0,
			FlippedHorizontal = 1,
			FlippedVertical = 2,
			FlippedHV = 3,
			Rotated90 = 4,
			Rotated180 = 8,
			Rotated270 = 12
		}

		public int[] spriteIds = new int[0];
		public int[] spriteOrientations = new int[0];

		public GameObject gameObject;
		public Mesh mesh;
		public Mesh colliderMesh;
		public MeshCollider meshCollider;

		public bool Dirty;

		public bool IsEmpty
		{
			get { return spriteIds == null || spriteIds.Length == 0; }
		}

		public void DestroyColliderData(tk2dTileMap tileMap)
		{
			if (colliderMesh != null)
			{
				Object.DestroyImmediate(colliderMesh);
			}
			if (meshCollider != null)
			{
				Object.DestroyImmediate(meshCollider);
			}
			colliderMesh = null;
			meshCollider = null;
		}
	}
}
