/*
 * Rebuilds the render meshes for a tile map's sprite chunks. Build walks every non-empty layer and
 * its grid of chunks. It clears the chunks that need work and calls BuildForChunk on each
 * non-empty one. A forced build redoes every chunk; otherwise only chunks whose sprite or color
 * chunk is dirty are redone. BuildForChunk turns each valid tile into positioned and rotated
 * sprite-definition vertices, with interpolated or clear colors and orientation-remapped UVs,
 * groups triangle indices per material and writes them into the chunk mesh as one submesh per used
 * material. The four static UV remap tables are shared read-only by every BuildForChunk call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
 
namespace tk2dRuntime.TileMap
{
	/// <summary>
	/// This class is modify it.
	/// Origin   TileMap/MeshBuilder.cs
	///   
	/// </summary>
	public static class RenderMeshBuilder
	{

        //=========================================================================================================================================================
        #region Functions
        //---------------------------------------------------------------
		public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, ColorChunk colorChunk, bool useColor, bool skipPrefabs, int baseX, int baseY, int _RenderQueue)
		{
            //---
			if(CDralaviaAppInfo.IsInEditor() == false){
				// Outside the editor, prefab tiles are skipped whatever the caller passed.
				skipPrefabs = true;
			}
			//---
			int[] uvRemapping = s_uvRemappingOrig;
			// Vertices, colors and uvs each get one entry per sprite-definition position, so the
			// three arrays committed to the mesh keep equal length.
			List<Vector3> vertices = new List<Vector3>();
            List<Color> colors = new List<Color>();
            List<Vector2> uvs = new List<Vector2>();
            int[] spriteIds = chunk.spriteIds;
            int[] spriteOrientations = chunk.spriteOrientations;
            
            Vector3 tileSize = tileMap.data.tileSize;
            int numSpriteDefinitions = tileMap.spriteCollection.spriteDefinitions.Length;
            
            // loop over all tiles
            UnityEngine.Object[] tilePrefabs = tileMap.data.tilePrefabs;

			// This color is used for every vertex when colors are not interpolated; it is white
			// unless colors are requested and a color channel exists.
			Color32 clearColor = (Color32)( (useColor && tileMap.ColorChannel!=null) ? tileMap.ColorChannel.clearColor : Color.white );
            if (colorChunk == null || colorChunk.colors.Length == 0) {
                useColor = false; // can't if there's no data
            }

            int x0, x1, dx, y0, y1, dy;
			// Gets the start, exclusive end and step for both axes from the sort method; the loops
			// test with != so they can run in either direction.
			BuilderUtil.GetLoopOrder(tileMap.data.sortMethod, tileMap.partitionSizeX, tileMap.partitionSizeY, out x0, out x1, out dx, out y0, out y1, out dy);
			float colorStride = 0, colorY = 0;
			// colorStride is the horizontal shift for odd rows, judged by the global row baseY +
			// y; with a stride of 0.5, a tile at x = 2 on an odd row lands at 2.5 tile widths.
			tileMap.data.GetTileOffset(out colorStride, out colorY);

            // There is one index list per collection material, and a list left empty gives that
            // material no submesh.
            var meshIndices = new List<int>[tileMap.spriteCollection.materials.Length];
            for (int i = 0; i < meshIndices.Length; ++i)
                meshIndices[i] = new List<int>();

            // Color chunks store one color per tile corner, so their rows are one wider than tile
            // rows; tile (x, y) reads corners y*stride+x and y*stride+x+1, and the same pair on
            // row y+1.
            int stride = tileMap.partitionSizeX + 1;
			for (int y = y0; y != y1; y += dy) {
				float thisColorStride = ((baseY + y) & 1) * colorStride;
				for (int x = x0; x != x1; x += dx) {
					// Sprite ids and orientations are indexed with the plain tile row width,
					// without the extra corner column.
					int offset = y * tileMap.partitionSizeX + x; 
				    int tileId = spriteIds[offset]; 
				    int spriteOrientation = spriteOrientations[offset];
					
					// map UV coordinates based on orientation flags
					switch(spriteOrientation & (int) SpriteChunk.Orientation.FlippedHV) {
						case (int) SpriteChunk.Orientation.Original: 
							uvRemapping = s_uvRemappingOrig;
							break; 
						case (int) SpriteChunk.Orientation.FlippedHorizontal: 
							uvRemapping = s_uvRemappingFlipH;
							break; 
						case (int) SpriteChunk.Orientation.FlippedVertical: 
							uvRemapping = s_uvRemappingFlipV; 
							break; 
						case (int) SpriteChunk.Orientation.FlippedHV: 
							uvRemapping = s_uvRemappingFlipHV;
							break;
					}

					// figure out flags for rotation
					float tileAngle = 0.0f;
					// Masking with Rotated270 keeps both rotation bits; a value matching none of
					// the cases leaves the angle at 0.
					switch(spriteOrientation & (int) SpriteChunk.Orientation.Rotated270) {
						case (int) SpriteChunk.Orientation.Rotated90: 
							tileAngle = 90.0f; 
							break; 
						case (int) SpriteChunk.Orientation.Rotated180: 
							tileAngle = 180.0f; 
							break; 						
						case (int) SpriteChunk.Orientation.Rotated270: 
							tileAngle = 270.0f; 
							break; 
					}

					var pos = new Vector3(tileSize.x * (x + thisColorStride), tileSize.y * y, 0.0f);
                    pos *= tileMap.m_SpacingFactor;

					// Negative ids and ids past the definition count produce no geometry, leaving
					// the cell empty.
					if (!(tileId < 0 || tileId >= numSpriteDefinitions)) {
						// tileId indexes tilePrefabs directly, while the sprite definition is
						// looked up through SpriteDefinitionRemapping.
						if (!skipPrefabs || tilePrefabs[tileId] == null) {
							// valid index, create sprite
							tk2dSpriteDefinition spriteDef = tileMap.spriteCollection.spriteDefinitions[tileMap.SpriteDefinitionRemapping[tileId]];
							
							// setup vertices
							// rotate and translate to position
							var baseIdx = vertices.Count;
							for (int i = 0; i < spriteDef.positions.Length; ++i) {
								if (useColor) {
									var c0 = colorChunk.colors[y*stride+x]; var c1 = colorChunk.colors[y*stride+x+1];
									var c2 = colorChunk.colors[(y+1)*stride+x]; var c3 = colorChunk.colors[(y+1)*stride+x+1];
									// Position local to the tile (needed for bilinear interpolation)
									var pl = spriteDef.positions[i] - spriteDef.untrimmedBoundsData[0];
									// Sample point
									var ps = pl + tileMap.data.tileSize * 0.5f;
									// ps is measured from the tile's lower-left corner, so pr and
									// pu are 0..1 fractions across the tile; a vertex at the tile
									// centre gives 0.5, 0.5 and an equal blend of all four
									// corners.
									float pr = Mathf.Clamp01(ps.x / tileMap.data.tileSize.x);
									float pu = Mathf.Clamp01(ps.y / tileMap.data.tileSize.y);
									// Calculate interpolated tile color
									Color color = Color.Lerp(Color.Lerp(c0, c1, pr), Color.Lerp(c2, c3, pr), pu);
									colors.Add(color);
								} else {
									colors.Add(clearColor);
								}

								// Each position is scaled by the ratio of the tile diagonal to the
								// sprite's untrimmed diagonal, then rotated, then offset by the
								// tile origin; a sprite with twice the tile's diagonal is halved.
								var p = spriteDef.positions[i];
								// Relative tile scaling when tileSize != spriteSize
								p *= tileSize.magnitude / spriteDef.untrimmedBoundsData[1].magnitude;
								// Rotate the tile around Z by its orientation
								var q = Quaternion.Euler(0, 0, tileAngle);
								p = q * p;
								
								vertices.Add(pos + p);
								// Vertex i takes the UV at uvRemapping[i] from tables of four
								// entries, so a flip swaps corners of a quad; with FlipH, vertex 0
								// gets UV 1.
								uvs.Add(spriteDef.uvs[uvRemapping[i]]);
							}
							
							// setup indices
							var pointIndices = meshIndices[spriteDef.materialId];
							for (int i = 0; i < spriteDef.indices.Length; ++i) {
								// The definition's indices are local to its own vertices, so
								// baseIdx shifts them onto this tile's vertices.
								pointIndices.Add(baseIdx + spriteDef.indices[i]);
							}
						}
					}
				}
			}

            // commit mesh
			if (chunk.mesh == null)
				chunk.mesh = tileMap.GetOrCreateMesh();

			chunk.mesh.vertices = vertices.ToArray();
			chunk.mesh.uv = uvs.ToArray();
			chunk.mesh.colors = colors.ToArray();
			
            // tman counts every material and ctman only the used ones, so materials[ctman] is the
            // one just added. The later pass over meshIndices assigns submeshes in the same order,
            // which keeps submesh i paired with materials[i].
            var materials = new List<Material>();
            int tman = 0;
            int ctman = 0;
			foreach (var pointIndices in meshIndices) {
				if (pointIndices.Count > 0) {
					materials.Add(tileMap.spriteCollection.materials[tman]);
					materials[ctman].renderQueue = _RenderQueue;
					ctman++;
				}
				tman++;
			}

			int numMaterialsUsed = ctman;
			// With no used materials, subMeshCount and the renderer's materials are left as they
			// were.
			if (numMaterialsUsed > 0) {
				chunk.mesh.subMeshCount = numMaterialsUsed;
				chunk.gameObject.GetComponent<Renderer>().materials = materials.ToArray();
	            int mesh_i = 0;
				foreach (var pointIndices in meshIndices) {
					if (pointIndices.Count > 0) {
						chunk.mesh.SetTriangles(pointIndices.ToArray(), mesh_i);
						mesh_i++;
					}
				}
			}
			// Bounds are recomputed from the vertices written above.
			chunk.mesh.RecalculateBounds();
			// cook normals, but only when serializeRenderData is enabled
			if (tileMap.serializeRenderData) {
				chunk.mesh.RecalculateNormals(); 
			}

			MeshFilter filter = chunk.gameObject.GetComponent<MeshFilter>();
			filter.sharedMesh = chunk.mesh;

			// Handle overriding poperties here			
            Renderer __render = chunk.gameObject.GetComponent<Renderer>();
            if (__render != null)
            {
                // Renderer.material gives this renderer its own instance of its first material,
                // which is given the layer's render queue as well.
                __render.material.renderQueue = _RenderQueue;
            }
          
		}

		public static void Build(tk2dTileMap tileMap, bool editMode, bool forceBuild)
		{
            //---
			if(CDralaviaAppInfo.IsInEditor() == false){
				// Outside the editor both flags are forced true, so each call rebuilds every
				// chunk.
				editMode = true;
				forceBuild = true;
			}
			//---

			// Don't generate prefab tiles in game code
			bool skipPrefabs = editMode ? false : true;
			
			// Think the correct way to handle it is to clear all chunks, and rebuild from scratch
			// But only if we are handling a change to the tilemap
			bool incrementalBuild = !forceBuild;

			int numLayers = tileMap.data.NumLayers;
			for (int layer = 0; layer < numLayers; ++layer) {
				Layer layerRef = tileMap.Layers[layer];
				if (layerRef.IsEmpty)
					continue;

				var layerInfo = tileMap.data.Layers[layer];

				// Colors are interpolated only when the color channel holds data and the layer
				// enables it.
				bool useColor = !(tileMap.ColorChannel.IsEmpty) && tileMap.data.Layers[layer].useColor;

				// Just do a brute force search through all chunks for now
				// might be worth building and maintaining a lookup table
				for (int y = 0; y < layerRef.numRows; ++y) {
					// baseY is the chunk's first global row and sets the odd-row offset parity in
					// BuildForChunk.
					int baseY = y * layerRef.divY;
					for (int x = 0; x < layerRef.numColumns; ++x) {
						int baseX = x * layerRef.divX;
						var chunk = layerRef.GetChunk(x, y);
						var colorChunk = tileMap.ColorChannel.GetChunk(x, y);
						bool dirty = colorChunk != null ? colorChunk.Dirty : false;
						// An incremental build redoes a chunk only if it or its color chunk is
						// dirty; a missing color chunk counts as clean.
						if (!incrementalBuild || dirty || chunk.Dirty) {
                            // The mesh is cleared first, so an empty chunk or a skipped layer ends
                            // with an empty mesh rather than stale geometry.
                            if (chunk.mesh != null) {
								chunk.mesh.Clear();
							}
                            if (!chunk.IsEmpty) { 
                                // skipMeshGeneration only takes effect outside edit mode.
                                if (editMode || (!editMode && !layerInfo.skipMeshGeneration)) {
                                    BuildForChunk(tileMap, chunk, colorChunk, useColor, skipPrefabs, baseX, baseY, layerInfo.m_RenderQueue);
                                }

								if (chunk.mesh != null) {
									// TouchMesh runs on any existing mesh, even when generation
									// was skipped.
									tileMap.TouchMesh(chunk.mesh);
								}
                            }
						}
					}
				}
			}
		}
        #endregion
		//---------------------------------------------------------------
        #region Datas
		static int[] s_uvRemappingOrig= new int[] { 0, 1, 2, 3 };
        /// <summary>
        /// Each table maps a vertex index to the UV index it takes.
        /// </summary>
        static int[] s_uvRemappingFlipH = new int[] { 1, 0, 3, 2 };
        static int[] s_uvRemappingFlipV = new int[] { 2, 3, 0, 1 };
        static int[] s_uvRemappingFlipHV = new int[] { 3, 2, 1, 0 };
        #endregion
        //=========================================================================================================================================================
    }
}
