/*
 * Places tiles on a tk2d tile map according to a placement function packed into each tile's info
 * flags: bits 16 to 23 pick random, street, border or plain placement, bits 8 to 15 name a group,
 * and bits 24 to 27 hold a connection value. SplatTileEditor routes a placed sprite by that
 * function, and street and border tiles are swapped for the group member whose connection value
 * fits the neighbouring tiles. Refurbish reapplies that choice over a rectangle or the whole map,
 * and PostSync runs it after an in-game placement before the meshes are rebuilt.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
namespace tk2dRuntime.TileMap
{
	public static class TilePlacer
	{
		/// <summary>
		/// Connection bits compared against bits 24 to 27 of a tile's flags; Left 1, Right 2, Up 4
		/// and Down 8 combine, so left plus down is 9.
		/// </summary>
		private enum Connect
		{
			Off = 0,
			Left = 1,
			Right = 2,
			LeftRight = 3,
			Up = 4,
			Down = 8,
			DownUp = 12,
		}

		public static int GetTileIdByStreetGrpId(tk2dTileMap tileMap, int streetGrpId)
		{
			// Returns -2 for a null map or when no street tile has the group, and -1 for a
			// negative group id.
			if (tileMap == null)
			{
				return -2;
			}

			if (streetGrpId <= -1)
			{
				return -1;
			}

			int funcVal = (int)tk2dTileInfoPlaceFunc.PLACEFUNC_STREET;
			int streetGrp = streetGrpId; // 第二階層目の値を目印にする

			TileInfo[] tileInfoArray = tileMap.GetTileInfos();
			// Returns the first tile index whose function is street and whose group byte equals
			// the id; since that byte is 0 to 255, larger ids end at -2.
			for (int index = 0; index < tileInfoArray.Length; index++)
			{
				int flag1 = (tileInfoArray[index].flagVal & 0x00FF0000) >> 16;
				int flag2 = (tileInfoArray[index].flagVal & 0x0000FF00) >> 8;

				if (flag1 == funcVal && flag2 == streetGrp)
				{
					return index;
				}
			}

			// 見つからなかった場合は-2
			return -2;
		}

		public static bool GetIsStreet(tk2dTileMap tileMap, int x, int y, int layerId, out TileInfo outInfo)
		{
			return GetIsType(tileMap, x, y, layerId, tk2dTileInfoPlaceFunc.PLACEFUNC_STREET, out outInfo);
		}

		public static bool GetIsBorder(tk2dTileMap tileMap, int x, int y, int layerId, out TileInfo outInfo)
		{
			return GetIsType(tileMap, x, y, layerId, tk2dTileInfoPlaceFunc.PLACEFUNC_BORDER, out outInfo);
		}

		private static bool GetIsType(tk2dTileMap tileMap, int x, int y, int layerId, tk2dTileInfoPlaceFunc func, out TileInfo outInfo)
		{
			outInfo = null;

			// Out-of-range cells, missing layers and tiles without info all count as not matching,
			// with outInfo left null.
			if (x < 0 || x >= tileMap.width ||
				y < 0 || y >= tileMap.height ||
				layerId < 0 || layerId >= tileMap.data.NumLayers)
			{
				return false;
			}

			Layer layer = tileMap.Layers[layerId];
			if (layer == null)
			{
				return false;
			}

			int id = layer.GetTile(x, y);
			TileInfo tileInfo = tileMap.GetTileInfoForTileId(id);
			if (tileInfo == null)
			{
				return false;
			}

			// Only the function byte is compared; group and connection bits don't matter here.
			int flagVal1 = (tileInfo.flagVal & 0x00FF0000) >> 16;

			if (flagVal1 == (int)func)
			{
				outInfo = tileInfo;
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the group byte of a street tile, or -1 if the tile has no info or another
		/// function.
		/// </summary>
		public static int GetStreetGrpIdByTileId(tk2dTileMap tileMap, int iTileId)
		{
			TileInfo tileInfo = tileMap.GetTileInfoForTileId(iTileId);
			if (tileInfo != null)
			{
				int flag1 = (tileInfo.flagVal & 0x00FF0000) >> 16;
				int flag2 = (tileInfo.flagVal & 0x0000FF00) >> 8;
				if (flag1 == (int)tk2dTileInfoPlaceFunc.PLACEFUNC_STREET)
				{
					return flag2;
				}
			}
			return -1;
		}

		/// <summary>
		/// タイルマップ全体の整備
		/// </summary>
		public static void Refurbish(tk2dTileMap tileMap)
		{
			if (tileMap == null)
			{
				return;
			}

			for (int layerIndex = 0; layerIndex < tileMap.data.NumLayers; layerIndex++)
			{
				Refurbish(tileMap, 0, 0, tileMap.width, tileMap.height, layerIndex);
			}
		}

		/// <summary>
		/// 指定された矩形の整備
		/// </summary>
		public static void Refurbish(tk2dTileMap tileMap, int x, int y, int width, int height, int layerId)
		{
			if (tileMap == null)
			{
				return;
			}

			// A rectangle starting past the map or with no area is ignored.
			if (x >= tileMap.width ||
				y >= tileMap.height ||
				width < 1 || height < 1 ||
				layerId < 0 || layerId >= tileMap.data.NumLayers)
			{
				return;
			}

			Layer layer = tileMap.Layers[layerId];

			// Negative origins move to 0 and the size is cut at the map edge: on a 10-wide map, x
			// 7 with width 5 becomes width 3, covering columns 7 to 9.
			if (x < 0) x = 0;
			if (y < 0) y = 0;
			if (x + width >= tileMap.width) width = tileMap.width - x;
			if (y + height >= tileMap.height) height = tileMap.height - y;

			for (int _y = y; _y < y + height; _y++)
			{
				for (int _x = x; _x < x + width; _x++)
				{
					TileInfo info;
					// Street and border tiles are re-chosen from their current neighbours; other
					// tiles stay as they are.
					if (GetIsStreet(tileMap, _x, _y, layerId, out info))
					{
						SplatStreet(tileMap, _x, _y, layerId, info);
					}
					if (GetIsBorder(tileMap, _x, _y, layerId, out info))
					{
						SplatBorder(tileMap, _x, _y, layerId, info);
					}
				}
			}
		}

		public static void SplatTileIngame(tk2dTileMap tileMap, int x, int y, int layerId, int spriteId, int spriteOrientation, bool bDisableRandom)
		{
			// Places the tile and then resynchronises the whole map, so neighbouring street and
			// border tiles adjust to it.
			SplatTileEditor(tileMap, x, y, layerId, spriteId, spriteOrientation, bDisableRandom);
			PostSync(tileMap, layerId);
		}

		public static void PostSync(tk2dTileMap tileMap, int layerId)
		{
			// Optimizes the layer, rebuilds render data, reruns Refurbish over every layer so
			// connections follow the change, and only then builds the meshes, so they show the
			// refurbished tiles.
			Layer layer = tileMap.Layers[layerId];
			if (layer != null)
			{
				layer.Optimize();
			}
			BuilderUtil.CreateRenderData(tileMap, false);
			Refurbish(tileMap);
			RenderMeshBuilder.Build(tileMap, true, true);
		}

		public static void SplatTileEditor(tk2dTileMap tileMap, int x, int y, int layerId, int spriteId, int spriteOrientation, bool bDisableRandom)
		{
			if (tileMap == null)
			{
				return;
			}

			if (x < 0 || x >= tileMap.width ||
				y < 0 || y >= tileMap.height ||
				layerId < 0 || layerId >= tileMap.data.NumLayers)
			{
				return;
			}

			// 配置レイヤー取得
			Layer layer = tileMap.Layers[layerId];

			int offset = 0;
			// An empty chunk first gets the tile set directly and its render objects created, so
			// the cell has storage before the placement below writes it again.
			SpriteChunk chunk = layer.FindChunkAndCoordinate(x, y, out offset);
			if (chunk.IsEmpty)
			{
				chunk.spriteIds = null; // TilePalette拡張で、spriteIdsがnullのままになるので、空の場合は必らずnullにする
				layer.SetTile(x, y, spriteId, spriteOrientation);
				BuilderUtil.CreateRenderData(tileMap, true); // GameObjectとかCollider準備させる
			}

			// 消した場合はそのまま
			if (spriteId <= -1)
			{
				// Any id of -1 or below clears the cell and skips the function lookup.
				layer.SetTile(x, y, -1, spriteOrientation);
				return;
			}

			// A sprite without tile info is not placed here, though an empty chunk has already
			// received it above.
			TileInfo info = tileMap.GetTileInfoForTileId(spriteId);
			if (info != null)
			{
				int funcVal = (info.flagVal & 0x00FF0000) >> 16;
				switch (funcVal)
				{
					// Unknown functions and the error function place the sprite as given.
					default:
					case (int)tk2dTileInfoPlaceFunc.PLACEFUNC_ERROR:
						{
							layer.SetTile(x, y, spriteId, spriteOrientation);
							break;
						}
					case (int)tk2dTileInfoPlaceFunc.PLACEFUNC_RANDOM:
						{
							// bDisableRandom keeps the exact sprite instead of drawing one from
							// its group.
							if (bDisableRandom)
							{
								layer.SetTile(x, y, spriteId, spriteOrientation);
								break;
							}
							SplatTileRandom(tileMap, x, y, layerId, info, spriteOrientation);
							break;
						}
					case (int)tk2dTileInfoPlaceFunc.PLACEFUNC_STREET:
						{
							SplatStreet(tileMap, x, y, layerId, info);
							break;
						}
					case (int)tk2dTileInfoPlaceFunc.PLACEFUNC_BORDER:
						{
							SplatBorder(tileMap, x, y, layerId, info);
							break;
						}
				}
			}
		}

		private static void SplatTileRandom(tk2dTileMap tileMap, int x, int y, int layerId, TileInfo info, int spriteOrientation)
		{
			if (tileMap == null || info == null)
			{
				return;
			}

			if (x < 0 || x >= tileMap.width ||
				y < 0 || y >= tileMap.height ||
				layerId < 0 || layerId >= tileMap.data.NumLayers ||
				info == null)
			{
				return;
			}

			// 配置レイヤー取得
			Layer layer = tileMap.Layers[layerId];

			int funcVal = (info.flagVal & 0x00FF0000) >> 16;
			int flag2 = (info.flagVal & 0x0000FF00) >> 8;

			List<int> randFrames = new List<int>();

			// 自身と同じランダムを持つ
			TileInfo[] infos = tileMap.GetTileInfos();
			// Gathers every tile with the same function and group as the placed one, itself
			// included; with three such tiles Random.Range(0, 3) yields 0, 1 or 2 with equal
			// chance.
			for (int index = 0; index < infos.Length; index++)
			{
				if (info.Equals(infos[index]))
				{
					randFrames.Add(index);
				}
				else if ((((infos[index].flagVal & 0x00FF0000) >> 16) == funcVal) &&
							(((infos[index].flagVal & 0x0000FF00) >> 8) == flag2))
				{
					randFrames.Add(index);
				}
			}

			if (randFrames.Count > 0)
			{
				int rnd = UnityEngine.Random.Range(0, randFrames.Count);
				layer.SetTile(x, y, randFrames[rnd], spriteOrientation);
			}
		}

		private static void SplatStreet(tk2dTileMap tileMap, int x, int y, int layerId, TileInfo info)
		{
			if (tileMap == null || info == null)
			{
				return;
			}

			if (x < 0 || x >= tileMap.width ||
				y < 0 || y >= tileMap.height ||
				layerId < 0 || layerId >= tileMap.data.NumLayers)
			{
				return;
			}

			// 配置レイヤー取得
			Layer layer = tileMap.Layers[layerId];

			int streetOrderFuncVal = (info.flagVal & 0x00FF0000) >> 16;
			int streetOrderFlag2 = (info.flagVal & 0x0000FF00) >> 8;

			// Step:key=connectID value = tileMapIndex
			var dict = new Dictionary<int, int>();
			// Maps each connection value to the first tile of this group that carries it; later
			// tiles with the same value are ignored.
			TileInfo[] infos = tileMap.GetTileInfos();
			for (int index = 0; index < infos.Length; index++)
			{
				int funcVal1 = (infos[index].flagVal & 0x00FF0000) >> 16;

				int flag2 = (infos[index].flagVal & 0x0000FF00) >> 8;
				int connId = (infos[index].flagVal & 0x0F000000) >> 24;

				if (funcVal1 == streetOrderFuncVal && 
					flag2 == streetOrderFlag2)
				{
					if (!dict.ContainsKey(connId)) dict.Add(connId, index);
				}
			}
						
			// Step:周辺調査
			int connectId = 0;
			{
				TileInfo nbInfo;// not use
				// Sets a bit for each side that holds a street tile of any group on this layer.
				if (x >= 1 && GetIsStreet(tileMap, x - 1, y, layerId, out nbInfo))
				{	// 左にTileがある、左側と繋げる
					connectId |= (int)TilePlacer.Connect.Left;
				}
				if (x < tileMap.width - 1 && GetIsStreet(tileMap, x + 1, y, layerId, out nbInfo))
				{	// 右にTileがある、右側と繋げる
					connectId |= (int)TilePlacer.Connect.Right;
				}
				if (y >= 1 && GetIsStreet(tileMap, x, y - 1, layerId, out nbInfo))
				{	// 下にTileがある、下側と繋げる
					connectId |= (int)TilePlacer.Connect.Down;
				}
				if (y < tileMap.height - 1 && GetIsStreet(tileMap, x, y + 1, layerId, out nbInfo))
				{	// 上にTileがある、上側と繋げる
					connectId |= (int)TilePlacer.Connect.Up;
				}
			}

			// Step:たてよこの間は無い
			if (connectId == (int)TilePlacer.Connect.Left ||
				connectId == (int)TilePlacer.Connect.Right)
			{
				// A single left or right neighbour falls back to the left-right tile when the
				// group has no one-sided piece, and likewise a single up or down neighbour falls
				// back to the down-up tile.
				if (!dict.ContainsKey(connectId))
				{ // 無ければ横に
					connectId = (int)TilePlacer.Connect.LeftRight;
				}
			}
			if (connectId == (int)TilePlacer.Connect.Down ||
				connectId == (int)TilePlacer.Connect.Up)
			{
				if (!dict.ContainsKey(connectId))
				{ // 無ければ縦に
					connectId = (int)TilePlacer.Connect.DownUp;
				}
			}
			
			// 探索してSET
			if (dict.ContainsKey(connectId))
			{
				// Example: neighbours left and below give 9; if no tile carries 9, the Off tile
				// (0) is used, and if that is missing too the cell keeps its tile. Orientation is
				// reset to 0.
				layer.SetTile(x, y, dict[connectId], 0);
			}
			else
			{
				// 見つからなかった場合は独立で
				// 指定がなかった場合はコネクトOFFで
				if (dict.ContainsKey((int)TilePlacer.Connect.Off))
				{
					layer.SetTile(x, y, dict[(int)TilePlacer.Connect.Off], 0);
				}
			}
		}

		private static void SplatBorder(tk2dTileMap tileMap, int x, int y, int layerId, TileInfo info)
		{
			if (tileMap == null || info == null)
			{
				return;
			}

			if (x < 0 || x >= tileMap.width ||
				y < 0 || y >= tileMap.height ||
				layerId < 0 || layerId >= tileMap.data.NumLayers)
			{
				return;
			}

			// 配置レイヤー取得
			Layer layer = tileMap.Layers[layerId];

			int borderFuncVal = (info.flagVal & 0x00FF0000) >> 16;
			int borderFlag2 = (info.flagVal & 0x0000FF00) >> 8;

			// Step:key=connectID value = tileMapIndex
			var dict = new Dictionary<int, int>();
			TileInfo[] infos = tileMap.GetTileInfos();
			for (int index = 0; index < infos.Length; index++)
			{
				int funcVal1 = (infos[index].flagVal & 0x00FF0000) >> 16;
				int flag2 = (infos[index].flagVal & 0x0000FF00) >> 8;
				int connId = (infos[index].flagVal & 0x0F000000) >> 24;

				if (funcVal1 == borderFuncVal &&
					flag2 == borderFlag2)
				{
					if (!dict.ContainsKey(connId)) dict.Add(connId, index);
				}
			}

			// Step:周辺調査
			int connectId = (int)(TilePlacer.Connect.LeftRight | TilePlacer.Connect.DownUp);
			{
				// Starts from all four bits set (15) and clears a side for each border neighbour,
				// so the value marks open sides: borders to the left and right leave 12.
				TileInfo nbInfo;// not use
				// 周辺にBorderがなかったらConnectしてArrayのindexにする
				if (x >= 1 && GetIsBorder(tileMap, x - 1, y, layerId, out nbInfo)) connectId &= ~(int)TilePlacer.Connect.Left;
				if (x < tileMap.width - 1 && GetIsBorder(tileMap, x + 1, y, layerId, out nbInfo)) connectId &= ~(int)TilePlacer.Connect.Right;
				if (y >= 1 && GetIsBorder(tileMap, x, y - 1, layerId, out nbInfo)) connectId &= ~(int)TilePlacer.Connect.Down;
				if (y < tileMap.height - 1 && GetIsBorder(tileMap, x, y + 1, layerId, out nbInfo)) connectId &= ~(int)TilePlacer.Connect.Up;
			}

			// 探索してSET
			if (dict.ContainsKey(connectId))
			{
				// Falls back to the Off tile, and then to leaving the cell unchanged, just as for
				// streets.
				layer.SetTile(x, y, dict[connectId], 0);
			}
			else
			{
				// 見つからなかった場合は独立で
				// 指定がなかった場合はコネクトOFFで
				if (dict.ContainsKey((int)TilePlacer.Connect.Off))
				{
					layer.SetTile(x, y, dict[(int)TilePlacer.Connect.Off], 0);
				}
			}
		}
	}
}
