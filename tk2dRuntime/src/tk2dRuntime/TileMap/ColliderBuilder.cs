/*
 * Builds mesh colliders for tile map chunks. Build returns at once outside the editor, and
 * BuildLocalMeshForChunk then yields no geometry. Build walks each layer with collider generation
 * enabled and each non-empty chunk, passing the chunk's base tile coordinates to BuildForChunk.
 * That method gathers the chunk's combined collider geometry. When there are more than two
 * triangles, it merges near-equal vertices with WeldVertices and drops paired triangles with
 * RemoveDuplicateFaces, then assigns the mesh to the chunk's MeshCollider. Welding must come
 * first, because face removal compares triangles only by vertex index.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace tk2dRuntime.TileMap
{
    /// <summary>
    /// Used internally by tk2dTileMap
    /// ColliderBuilder manages the collider gameobjects in edit mode,
    /// and builds chunk colliders from meshes.
    /// </summary>
    public static class ColliderBuilder
    {
        // In Editor mode, builds collider mesh synchronously
        public static void Build(tk2dTileMap tileMap)
        {
            if ( CDralaviaAppInfo.IsInEditor() == false ) return;

            int numLayers = tileMap.Layers.Length;
            for (int layer = 0; layer < numLayers; ++layer)
            {
                Layer currentLayer = tileMap.Layers[layer];
                if (currentLayer.IsEmpty || !tileMap.data.Layers[layer].generateCollider)
                    continue;

                for (int y = 0; y < currentLayer.numRows; ++y)
                {
                    // Chunk coordinates become tile coordinates, e.g. chunk column 2 with divX 32
                    // starts at tile 64; BuildLocalMeshForChunk uses baseY to choose the odd-row
                    // offset.
                    int baseY = y * currentLayer.divY;
                    for (int x = 0; x < currentLayer.numColumns; ++x)
                    {
                        int baseX = x * currentLayer.divX;

                        SpriteChunk chunk = currentLayer.GetChunk(x, y);
                        if (chunk.IsEmpty)
                            continue;

                        BuildForChunk(tileMap, chunk, baseX, baseY);
                    }
                }
            }
        }

        // Collider mesh optimizer
        // * Weld vertices in a collider mesh
        // * Remove duplicate faces

        static int CompareWeldVertices(Vector3 a, Vector3 b, tk2dTileMap tileMap)
        {
            // Orders vertices by x, then y, then z, treating differences within
            // m_ColliderWeldTolerance as equal, and returns -1, 0 or 1.
            float weldTolerance = tileMap.m_ColliderWeldTolerance;

            float xDiff = a.x - b.x;
            if (Mathf.Abs(xDiff) > weldTolerance) return (int)Mathf.Sign(xDiff);
            float yDiff = a.y - b.y;
            if (Mathf.Abs(yDiff) > weldTolerance) return (int)Mathf.Sign(yDiff);
            float zDiff = a.z - b.z;
            if (Mathf.Abs(zDiff) > weldTolerance) return (int)Mathf.Sign(zDiff);

            return 0;
        }

        // Unlike a standard weld vertices, welds only vertices that are in the same sorted order
        // E.g. [P,P] -> [P] but [Q,P] -> [Q,P]
        static Vector3[] WeldVertices(Vector3[] vertices, ref int[] indices, tk2dTileMap tileMap)
        {
            // Sorts an index array rather than the vertices, so each original position keeps its
            // own slot in reducedIndicesFromOriginal.
            int[] sortedVertIndices = new int[vertices.Length];
            for (int i = 0; i < vertices.Length; ++i)
                sortedVertIndices[i] = i;
            Array.Sort(sortedVertIndices, (a, b) => CompareWeldVertices(vertices[a], vertices[b], tileMap));

            List<Vector3> reducedVerts = new List<Vector3>();
            int[] reducedIndicesFromOriginal = new int[vertices.Length];

            // Element 0 is read without a length check, so the vertex array must not be empty;
            // BuildForChunk only calls this with more than six indices.
            Vector3 riVert = vertices[sortedVertIndices[0]];
            reducedVerts.Add(riVert);
            reducedIndicesFromOriginal[sortedVertIndices[0]] = reducedVerts.Count - 1;
            for (int i = 1; i < sortedVertIndices.Length; ++i)
            {
                Vector3 v = vertices[sortedVertIndices[i]];
                // Each vertex is compared with the last kept representative, not with its direct
                // neighbour, so a run of points within tolerance of the first all collapse into
                // it.
                if (CompareWeldVertices(v, riVert, tileMap) != 0)
                {
                    riVert = v;
                    reducedVerts.Add(riVert);
                    reducedIndicesFromOriginal[sortedVertIndices[i]] = reducedVerts.Count - 1;
                }
                reducedIndicesFromOriginal[sortedVertIndices[i]] = reducedVerts.Count - 1;
            }

            // Rewrites the caller's indices in place through the ref parameter so they point into
            // the reduced array.
            for (int i = 0; i < indices.Length; ++i)
                indices[i] = reducedIndicesFromOriginal[indices[i]];

            return reducedVerts.ToArray();
        }

        /// <summary>
        /// Compares two triangles, given by their start offsets, index by index over their three
        /// indices.
        /// </summary>
        static int CompareDuplicateFaces(int[] indices, int face0index, int face1index)
        {
            for (int i = 0; i < 3; ++i)
            {
                int c = indices[face0index + i] - indices[face1index + i];
                if (c != 0)
                    return c;
            }

            return 0;
        }

        // Assume vertices have been welded and are in deterministic orders
        // With this assumption we can simply sort the triangles by their vertex indices
        static int[] RemoveDuplicateFaces(int[] indices)
        {
            int[] sortedFaceIndices = new int[indices.Length];
            for (int i = 0; i < indices.Length; i += 3)
            {
                // Sorting each triangle's indices gives a canonical form, so the same triangle
                // with any winding or starting corner compares equal; e.g. 5,2,9 and 9,2,5 both
                // become 2,5,9.
                int[] ind = { indices[i], indices[i + 1], indices[i + 2] };
                Array.Sort(ind);

                sortedFaceIndices[i] = ind[0];
                sortedFaceIndices[i + 1] = ind[1];
                sortedFaceIndices[i + 2] = ind[2];
            }

            // sortedFaces holds the start offset of each triangle (0, 3, 6, ...) and is sorted so
            // that equal triangles become neighbours.
            int[] sortedFaces = new int[indices.Length / 3];
            for (int i = 0; i < indices.Length; i += 3)
                sortedFaces[i / 3] = i;

            Array.Sort(sortedFaces, (a, b) => CompareDuplicateFaces(sortedFaceIndices, a, b));

            List<int> reducedIndices = new List<int>();

            for (int i = 0; i < sortedFaces.Length; ++i)
            {
                // Skip duplicates
                if (i != (sortedFaces.Length - 1) && CompareDuplicateFaces(sortedFaceIndices, sortedFaces[i], sortedFaces[i + 1]) == 0)
                {
                    i += 1; // Also skip the next face if we found a duplicate as no two faces can discribe the same space
                }
                else
                {
                    // Copies from the original indices rather than the canonical ones, so kept
                    // triangles keep their winding.
                    for (int j = 0; j < 3; ++j) // Copy three indices
                        reducedIndices.Add(indices[sortedFaces[i] + j]);
                }
            }

            return reducedIndices.ToArray();
        }

        public static void BuildForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY)
        {
            Vector3[] vertices = new Vector3[0];
            int[] indices = new int[0];
            BuildLocalMeshForChunk(tileMap, chunk, baseX, baseY, ref vertices, ref indices);

            // Welding and duplicate removal only run for more than two triangles, that is, more
            // than six indices.
            if (indices.Length > (2 * 3))
            {
                vertices = WeldVertices(vertices, ref indices, tileMap);
                indices = RemoveDuplicateFaces(indices);
            }

            if (vertices.Length > 0)
            {
                // The previous collider mesh is destroyed before a new one is taken from the tile
                // map, so a rebuild replaces it instead of adding another.
                if (chunk.colliderMesh != null)
                {
                    GameObject.DestroyImmediate(chunk.colliderMesh);
                    chunk.colliderMesh = null;
                }

                // An existing MeshCollider on the chunk object is reused before a new component is
                // added.
                if (chunk.meshCollider == null)
                {
                    chunk.meshCollider = chunk.gameObject.GetComponent<MeshCollider>();
                    if (chunk.meshCollider == null)
                    {
                        chunk.meshCollider = chunk.gameObject.AddComponent<MeshCollider>();
                    }
                }

                chunk.colliderMesh = tileMap.GetOrCreateMesh();

                chunk.colliderMesh.vertices = vertices;
                chunk.colliderMesh.triangles = indices;

                chunk.colliderMesh.RecalculateBounds();

                if (tileMap.serializeRenderData) // because that's why we're keeping the container game objects around
                    chunk.mesh.RecalculateNormals();

                chunk.meshCollider.sharedMesh = chunk.colliderMesh;
            }
            else
            {
                // A chunk with no collider vertices has its collider data removed through
                // DestroyColliderData.
                chunk.DestroyColliderData(tileMap);
            }
        }

        // If you are deleting sprites, you'll need to rebuild your collider mesh.
        static void BuildLocalMeshForChunk(tk2dTileMap tileMap, SpriteChunk chunk, int baseX, int baseY, ref Vector3[] vertices, ref int[] indices)
        {
            if ( CDralaviaAppInfo.IsInEditor() == false ) return;

            List<Vector3> finalVertices = new List<Vector3>();
            List<int> finalIndices = new List<int>();
            int numSprites = tileMap.spriteCollection.spriteDefinitions.Length;
            Vector3 tileSize = tileMap.data.tileSize;
            UnityEngine.Object[] tilePrefabs = tileMap.data.tilePrefabs;
            int[] spriteIds = chunk.spriteIds;
            int[] spriteOrientations = chunk.spriteOrientations;

            float tileOffsetX = 0, tileOffsetY = 0;
            tileMap.data.GetTileOffset(out tileOffsetX, out tileOffsetY);

            // Don't colliderize empty tiles or tiles with a prefab
            for (int y = 0; y < tileMap.partitionSizeY; ++y)
            {
                // Odd tile rows, counted from the map origin through baseY, are shifted by
                // tileOffsetX tiles; e.g. baseY 16 and y 1 give row 17, offset by tileOffsetX *
                // tileSize.x.
                float currentRowOffsetX = ((baseY + y) & 1) * tileOffsetX;
                for (int x = 0; x < tileMap.partitionSizeX; ++x)
                {
                    // Sprite ids are stored row by row within the partition.
                    int spriteIdx = y * tileMap.partitionSizeX + x;
                    int rawSpriteId = spriteIds[spriteIdx];

                    int spriteOrientation = spriteOrientations[spriteIdx];

                    Vector3 tileVector = new Vector3(tileSize.x * (x + currentRowOffsetX), tileSize.y * (y), 0);

                    // This is necessary since we aren't modifying the meshes we take the collider meshes from, just the transform matrix.
                    tileVector *= tileMap.m_SpacingFactor;

                    // The range check runs before the prefab lookup because tilePrefabs is indexed
                    // by the raw id; the remapping below only runs after this check.
                    if (rawSpriteId < 0 || rawSpriteId >= numSprites || tilePrefabs[rawSpriteId])
                        continue;

                    int spriteId = tileMap.SpriteDefinitionRemapping[rawSpriteId];
                    tk2dSpriteDefinition def = tileMap.spriteCollection.spriteDefinitions[spriteId];
                    // Index of the first vertex this tile adds, used to shift its local face
                    // indices into the combined list.
                    int occupiedByFace = finalVertices.Count;

                    // Simple boxen, 8 triangles per tile
                    if (def.colliderType == tk2dSpriteDefinition.ColliderType.Box)
                    {
                        // For box colliders, colliderVertices holds the centre in element 0 and
                        // the half-extents in element 1.
                        Vector3 position = def.colliderVertices[0] + tileVector;
                        Vector3 extents = def.colliderVertices[1];

                        Vector3 minV = position - extents;
                        Vector3 maxV = position + extents;

                        // 8 unique corners
                        finalVertices.Add(new Vector3(minV.x, minV.y, minV.z));
                        finalVertices.Add(new Vector3(minV.x, minV.y, maxV.z));
                        finalVertices.Add(new Vector3(maxV.x, minV.y, minV.z));
                        finalVertices.Add(new Vector3(maxV.x, minV.y, maxV.z));
                        finalVertices.Add(new Vector3(minV.x, maxV.y, minV.z));
                        finalVertices.Add(new Vector3(minV.x, maxV.y, maxV.z));
                        finalVertices.Add(new Vector3(maxV.x, maxV.y, minV.z));
                        finalVertices.Add(new Vector3(maxV.x, maxV.y, maxV.z));

                        // CW 0->1->2, i.e. faces out of the box
                        int[] faceInds = new int[] { 
                            2,1,0,  3,1,2,  4,5,6,  
                            6,5,7,  6,7,3,  6,3,2,  
                            1,5,4,  0,1,4
                        };
                        // The face indices refer to corners where bit 0 selects maxV.z, bit 1
                        // maxV.x and bit 2 maxV.y; each is shifted by occupiedByFace.
                        foreach (var faceInd in faceInds)
                            finalIndices.Add(occupiedByFace + faceInd);
                    }
                    // Meshes
                    else if (def.colliderType == tk2dSpriteDefinition.ColliderType.Mesh)
                    {

                        // Add manual rotation to compensate for floating point errors Unity makes
                        for (int i = 0; i < def.colliderVertices.Length; ++i)
                        {
                            Vector3 vert = def.colliderVertices[i];
                            // The low two bits of the orientation mirror x, y or both before
                            // rotation; bits 2 and 3 then choose a rotation of 90, 180 or 270
                            // degrees about z. Example: orientation 6 mirrors y, then rotates by
                            // 90 degrees.
                            switch (spriteOrientation & 3)
                            {
                                case 1: vert.x *= -1; break;
                                case 2: vert.y *= -1; break;
                                case 3: vert.x *= -1; vert.y *= -1; break;
                                case 0: break;
                            }

                            float angle = 0f;
                            switch (spriteOrientation & 12)
                            {
                                case 4: angle = 90f; break;
                                case 8: angle = 180f; break;
                                case 12: angle = 270f; break;
                            }

                            Quaternion quat = Quaternion.Euler(0f, 0f, angle);
                            Vector3 finalVert = quat * vert;
                            finalVert += tileVector;

                            finalVertices.Add(finalVert);
                        }

                        // Only read the forward colliding faces, ignore the backward ones
                        int[] faceInds = def.colliderIndicesFwd;

                        foreach (var faceInd in faceInds)
                            finalIndices.Add(occupiedByFace + faceInd);

                        // A mirror on one axis only reverses the winding, so swap two corners of each
                        // triangle
                        int flip = spriteOrientation & 3;
                        // Flip value 3 mirrors both axes, which equals a 180 degree rotation and
                        // keeps the winding, so only values 1 and 2 swap corners.
                        if (flip == 1 || flip == 2)
                        {
                            // Starts at the first index added for this tile, so earlier tiles'
                            // triangles are left untouched.
                            for (int i = finalIndices.Count - faceInds.Length; i + 2 < finalIndices.Count; i += 3)
                            {
                                int tmp = finalIndices[i + 1];
                                finalIndices[i + 1] = finalIndices[i + 2];
                                finalIndices[i + 2] = tmp;
                            }
                        }
                    }
                }
            }

            vertices = finalVertices.ToArray();
            indices = finalIndices.ToArray();
        }
    }
}
