/*
 * Drives TilePlacer on a small built map to check which piece a placed tile takes. Street and
 * border groups choose the tile whose connect bits match the sides with or without same-group
 * neighbours, and random groups pick any member. In-game placing also rebuilds the chunk mesh.
 * NewMap gives each test a fresh map whose tile flags come from s_Flags.
 */
using System.Collections.Generic;
using tk2dRuntime.TileMap;
using UnityEngine;
using Xunit;

namespace Tk2dRuntimeTests
{
	public class TilePlacerTests
	{
		const int RANDOM = 1, STREET = 2, BORDER = 3;

		/// <summary>
		/// Packs the function into bits 16 to 23, the group into bits 8 to 15 and the connect sides
		/// from bit 24 up. The ids here use 1 left, 2 right, 4 up and 8 down, so Flag(STREET, 1, 3)
		/// is 0x03020100.
		/// </summary>
		static int Flag(int _Func, int _Group, int _Connect)
		{
			return (_Func << 16) | (_Group << 8) | (_Connect << 24);
		}

		/// <summary>
		/// Tile ids: 0 plain; streets of group 1: 1 alone, 2 left-right, 3 down-up, 4 right-down;
		/// borders of group 2: 5 alone, 6 open left/down/up, 7 open down/up, 8 open right/down/up;
		/// random group 3: 9, 10, 11.
		/// </summary>
		static readonly int[] s_Flags =
		{
			0,
			Flag(STREET, 1, 0), Flag(STREET, 1, 3), Flag(STREET, 1, 12), Flag(STREET, 1, 10),
			Flag(BORDER, 2, 0), Flag(BORDER, 2, 13), Flag(BORDER, 2, 12), Flag(BORDER, 2, 14),
			Flag(RANDOM, 3, 0), Flag(RANDOM, 3, 1), Flag(RANDOM, 3, 2)
		};

		/// <summary>
		/// An 8 by 8 map in a single 8 by 8 partition, so every tile lands in chunk (0, 0). Each
		/// tile id gets its flag and a unit quad sprite centred on its origin, with UVs from 0 to
		/// 1.
		/// </summary>
		static tk2dTileMap NewMap()
		{
			tk2dTileMap map = new GameObject("Map").AddComponent<tk2dTileMap>();
			map.width = 8;
			map.height = 8;
			map.partitionSizeX = 8;
			map.partitionSizeY = 8;
			map.data = new tk2dTileMapData();
			map.data.tileSize = new Vector3(1, 1, 0);
			map.data.Layers = new[] { new LayerInfo { m_RenderQueue = 2100 } };
			map.data.tilePrefabs = new Object[s_Flags.Length];
			map.data.tileInfo = new TileInfo[s_Flags.Length];
			tk2dSpriteCollectionData sprites = new GameObject("Sprites").AddComponent<tk2dSpriteCollectionData>();
			sprites.spriteDefinitions = new tk2dSpriteDefinition[s_Flags.Length];
			for (int i = 0; i < s_Flags.Length; i++)
			{
				map.data.tileInfo[i] = new TileInfo { flagVal = s_Flags[i] };
				sprites.spriteDefinitions[i] = new tk2dSpriteDefinition
				{
					positions = new[] { new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, 0.5f, 0), new Vector3(0.5f, 0.5f, 0) },
					uvs = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(0, 1), new Vector2(1, 1) },
					indices = new[] { 0, 2, 1, 2, 3, 1 },
					untrimmedBoundsData = new[] { Vector3.zero, new Vector3(1, 1, 0) }
				};
			}
			sprites.materials = new[] { new Material((Shader)null) };
			map.spriteCollection = sprites;
			map.Layers = new[] { new Layer(8, 8, 8, 8) };
			return map;
		}

		[Fact]
		public void StreetTilesTakeThePieceJoiningTheirNeighbours()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				tk2dTileMap map = NewMap();

				// Tile 2 is placed, but with no street neighbours the lone piece 1 is chosen.
				TilePlacer.SplatTileEditor(map, 1, 1, 0, 2, 0, false);
				Assert.Equal(1, map.Layers[0].GetTile(1, 1));

				TilePlacer.SplatTileEditor(map, 2, 1, 0, 1, 0, false);
				TilePlacer.SplatTileEditor(map, 1, 0, 0, 1, 0, false);
				Assert.Equal(2, map.Layers[0].GetTile(2, 1));
				Assert.Equal(3, map.Layers[0].GetTile(1, 0));

				TilePlacer.Refurbish(map);
				// After Refurbish, (1, 1) has a neighbour to the right at (2, 1) and below at (1,
				// 0), so it becomes the right-down piece 4.
				Assert.Equal(4, map.Layers[0].GetTile(1, 1));
				Assert.Equal(1, TilePlacer.GetStreetGrpIdByTileId(map, 4));
			}
		}

		[Fact]
		public void BorderTilesTakeThePieceForTheirOpenSides()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				tk2dTileMap map = NewMap();

				for (int x = 2; x <= 4; x++)
				{
					TilePlacer.SplatTileEditor(map, x, 3, 0, 5, 0, false);
				}
				TilePlacer.Refurbish(map);

				// The row has no border neighbours above or below it; the left end also lacks one
				// on its left, and the right end on its right.
				Assert.Equal(6, map.Layers[0].GetTile(2, 3));
				Assert.Equal(7, map.Layers[0].GetTile(3, 3));
				Assert.Equal(8, map.Layers[0].GetTile(4, 3));
			}
		}

		[Fact]
		public void ARandomTileIsPickedFromItsGroupUnlessRandomIsOff()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				tk2dTileMap map = NewMap();

				// With the last argument true the given id 10 is kept, and the 4 is stored as the
				// tile's orientation.
				TilePlacer.SplatTileEditor(map, 0, 0, 0, 10, 4, true);
				Assert.Equal(10, map.Layers[0].GetTile(0, 0));
				Assert.Equal(4, map.Layers[0].GetChunk(0, 0).spriteOrientations[0]);

				HashSet<int> picked = new HashSet<int>();
				for (int x = 0; x < 8; x++)
				{
					for (int y = 1; y < 8; y++)
					{
						TilePlacer.SplatTileEditor(map, x, y, 0, 10, 0, false);
						picked.Add(map.Layers[0].GetTile(x, y));
					}
				}
				Assert.Equal(new HashSet<int> { 9, 10, 11 }, picked);

				// Id -1 clears the cell.
				TilePlacer.SplatTileEditor(map, 0, 0, 0, -1, 0, false);
				Assert.Equal(-1, map.Layers[0].GetTile(0, 0));
			}
		}

		[Fact]
		public void PlacingInGameRejoinsTheMapAndBuildsTheChunkMesh()
		{
			using (Tk2dWorld world = new Tk2dWorld())
			{
				tk2dTileMap map = NewMap();

				TilePlacer.SplatTileIngame(map, 1, 1, 0, 1, 0, false);
				TilePlacer.SplatTileIngame(map, 2, 1, 0, 1, 0, false);

				// In-game placing rejoins neighbours at once: (1, 1) turns into the left-right
				// piece without Refurbish.
				Assert.Equal(2, map.Layers[0].GetTile(1, 1));
				SpriteChunk chunk = map.Layers[0].GetChunk(0, 0);
				Mesh mesh = chunk.gameObject.GetComponent<MeshFilter>().sharedMesh;
				// Two quads of 4 vertices and 6 indices each; vertex 1 is corner (0.5, -0.5) of
				// the tile centred at (1, 1).
				Assert.Equal(8, mesh.vertices.Length);
				Assert.Equal(12, mesh.triangles.Length);
				Assert.Equal(new Vector3(1.5f, 0.5f, 0), mesh.vertices[1]);
				Assert.Equal(2100, chunk.gameObject.GetComponent<Renderer>().material.renderQueue);

				// a turned tile after a mirrored one takes its own texture mapping
				TilePlacer.SplatTileIngame(map, 0, 0, 0, 0, (int)SpriteChunk.Orientation.FlippedVertical, false);
				TilePlacer.SplatTileIngame(map, 1, 0, 0, 0, (int)SpriteChunk.Orientation.Rotated90, false);
				mesh = chunk.gameObject.GetComponent<MeshFilter>().sharedMesh;
				Assert.Equal(new Vector2(0, 1), mesh.uv[0]);
				Assert.Equal(new Vector2(0, 0), mesh.uv[4]);
			}
		}
	}
}
