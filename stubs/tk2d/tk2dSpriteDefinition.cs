// Stand-in for 2D Toolkit: the geometry and collider data of one sprite in a collection.
using UnityEngine;

[System.Serializable]
public class tk2dSpriteDefinition
{
	public enum ColliderType
	{
		Unset,
		None,
		Box,
		Mesh
	}

	public string name;
	public Vector3[] boundsData = new Vector3[2];
	public Vector3[] untrimmedBoundsData = new Vector3[2];
	public Vector2 texelSize;
	public Vector3[] positions = new Vector3[0];
	public Vector2[] uvs = new Vector2[0];
	public int[] indices = new int[0];
	public int materialId;
	public ColliderType colliderType = ColliderType.Unset;
	public Vector3[] colliderVertices = new Vector3[0];
	public int[] colliderIndicesFwd = new int[0];
}
