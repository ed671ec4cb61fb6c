/*
 * Holds a 6 by 6 grid of match-three stones and the rules that act on it: filling, swapping,
 * finding runs of three or more, finding swaps that would create a run, removing matched stones
 * with scoring, and letting stones fall into holes. Stones come from a CStoneFactory found in the
 * scene and go back through ReturnToPool when they are removed. Removing a super stone queues a
 * CSuperMatch. RemoveSuperMatches later clears the 3 by 3 block around each queued centre, and
 * that can queue more centres. Points go to m_minigame, which must be assigned before any removal.
 */
using UnityEngine;
using System.Collections.Generic;

namespace LanviVia
{
	public class CStoneField
	{
		/// <summary>
		/// Cells are addressed as [x, y]. SetStone keeps each stone's own x and y equal to its
		/// cell, and a null cell is a hole.
		/// </summary>
		private CStone[,] m_field;
		/// <summary>
		/// Every loop bound and range check is based on this size. The grid is allocated with it in
		/// the constructor.
		/// </summary>
		private int m_iSize = 6;

		private CStoneFactory factory;

		private List<CSuperMatch> m_superMatches;
		public CHudMinigame_Match3 m_minigame;
		/// <summary>
		/// Points per removed stone: a super stone gives 2, a normal stone in a run longer than 3
		/// gives 1.5, and any other stone gives 1.
		/// </summary>
		private float m_superFactor = 2f;
		private float m_longFactor = 1.5f;

		public CStoneField ()
		{
			m_field = new CStone[m_iSize, m_iSize];
			factory = Object.FindObjectOfType<CStoneFactory>();
			m_superMatches = new List<CSuperMatch>(5);
		}

		/// <summary>
		/// Returns the type of the first occupied cell in the match. If every cell is already
		/// empty, it falls back to STONE1.
		/// </summary>
		public eSTONE GetMatchType (Match match)
		{
			foreach (var s in GetStonesOfMatch(match))
			{
				if (s != null)
				{
					return s.type;
				}
			}
			return eSTONE.STONE1;
		}

		public CStone PlaceSuperStone (eSTONE type, int x, int y)
		{
			// The old stone goes back to the pool before the super stone takes its cell.
			RemoveStone(x,y);

			var newSupStone = factory.GetSuperStone(type);
			SetStone(x, y, newSupStone);
			return newSupStone;
		}

		/// <summary>
		/// Scans every cell and reads its super flag, so it expects a full board with no holes.
		/// </summary>
		public List<CHudMinigame_Match3.PlaceSuperStone> GetAllSuperStones()
		{
			var result = new List<CHudMinigame_Match3.PlaceSuperStone>();
			for (int x = 0; x < m_iSize; x++)
			{
				for (int y = 0; y < m_iSize; y++)
				{
					if (GetStone (x, y).super)
					{
						result.Add (new CHudMinigame_Match3.PlaceSuperStone(GetStone (x, y).type, x, y));
					}
				}
			}
			return result;
		}

		public List<CStone> FillBoard (bool restrictMatches)
		{

			List<CStone> allNewStones = new List<CStone>(m_iSize * m_iSize);
			CStone stone;
			for (int x = 0; x < m_iSize; x++)
			{
				for (int y = 0; y < m_iSize; y++)
				{
					// The cell is redrawn while any match exists on the board. Because tries++
					// compares the old value, the stone is drawn at most 11 times, and the last
					// draw stays even if it still forms a match. Cells not yet filled are null and
					// break runs during the check.
					int tries = 0;
					do {
						RemoveStone(x,y);
						stone = factory.GetStone();
						SetStone(x, y, stone);
					} while(restrictMatches &&
						FindMatches ().Count != 0 && tries++ < 10);
					allNewStones.Add(stone);
				}
			}
			return allNewStones;
		}

		/// <summary>
		/// GetStone returns null outside the grid, so an out-of-range or empty cell makes the swap
		/// fail without changing anything.
		/// </summary>
		public bool SwapStones (int x1, int y1, int x2, int y2)
		{
			var stone1 = GetStone (x1, y1);
			var stone2 = GetStone (x2, y2);
			if (stone1 != null && stone2 != null)
			{
				SetStone (x1, y1, stone2);
				SetStone (x2, y2, stone1);
				return true;
			}
			return false;
		}

		private CStone GetStone (int x, int y)
		{
			if (x < 0 || x >= m_iSize || y < 0 || y >= m_iSize)
			{
				return null;
			}
			return m_field [x, y];
		}

		/// <summary>
		/// Copies the cells from start to end along the match direction, in order. Cells that were
		/// already removed come back as null.
		/// </summary>
		public CStone[] GetStonesOfMatch (Match m)
		{
			var match = new CStone[m.length];

			if (m.direction == Direction.HORIZONTAL)
			{
				var i = 0;
				for (var it = m.startX; it <= m.endX; it++)
				{
					match[i++] = m_field[it, m.startY];
				}
			}
			else
			{
				var i = 0;
				for (var it = m.startY; it <= m.endY; it++)
				{
					match[i++] = m_field[m.startX, it];
				}
			}

			return match;
		}

		/// <summary>
		/// Runs the same scan as FindMatches, but returns true at the first run of three or more
		/// instead of collecting runs.
		/// </summary>
		public bool HasMatch ()
		{
			int tmpStart = 0;
			CStone s;

			// find matches to left
			for (int y = 0; y < m_iSize; y++)
			{
				s = null;
				for (int x = 0; x < m_iSize; x++)
				{
					var tmpStone = m_field[y, x];

					// A hole, the start of a line or a change of type closes the current run. x -
					// tmpStart > 2 means the run had at least 3 stones.
					if((tmpStone == null ) || (s == null) || (!tmpStone.TypeEquals(s)))
					{
						if (x - tmpStart > 2)
						{
							return true;
						}
						s = tmpStone;
						tmpStart = x;


						// Once fewer than 3 cells remain after a new run starts, no new run can
						// fit, so the line is abandoned.
						if(m_iSize - x < 3) { break; }
					}
				}
				if (m_iSize - tmpStart > 2)
				{
					return true;
				}
			}

			// find matches downwards
			for (int x = 0; x < m_iSize; x++)
			{
				s = null;
				for (int y = 0; y < m_iSize; y++)
				{
					var tmpStone = m_field[y, x];

					if((tmpStone == null ) || (s == null) || (!tmpStone.TypeEquals(s)))
					{
						if (y - tmpStart > 2)
						{
							return true;
						}
						s = tmpStone;
						tmpStart = y;

						if(m_iSize - y < 3) { break; }
					}
				}
				if (m_iSize - tmpStart > 2)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Collects every straight run of 3 or more equal stones. A run covering a whole line is
		/// reported once, not as several shorter runs.
		/// </summary>
		public List<Match> FindMatches ()
		{
			List<Match> match = new List<Match>();
			int tmpStart = 0;
			CStone s;

			// find matches to left
			for (int y = 0; y < m_iSize; y++)
			{
				s = null;
				for (int x = 0; x < m_iSize; x++)
				{
					var tmpStone = m_field[y, x];

					if((tmpStone == null ) || (s == null) || (!tmpStone.TypeEquals(s)))
					{
						if (x - tmpStart > 2)
						{
							// Example: types B A A A C D. The run of A starts at 1, and at 4 the C
							// closes it because 4 - 1 = 3 > 2, so positions 1 to 3 are recorded.
							// Then 6 - 4 = 2 < 3 ends the line.
							match.Add(new Match(y, y, tmpStart, x - 1));
						}
						s = tmpStone;
						tmpStart = x;

						if(m_iSize - x < 3) { break; }
					}
				}
				if (m_iSize - tmpStart > 2)
				{
					match.Add(new Match(y, y, tmpStart, m_iSize - 1));
				}
			}

			// find matches downwards
			for (int x = 0; x < m_iSize; x++)
			{
				s = null;
				for (int y = 0; y < m_iSize; y++)
				{
					var tmpStone = m_field[y, x];

					if((tmpStone == null ) || (s == null) || (!tmpStone.TypeEquals(s)))
					{
						if (y - tmpStart > 2)
						{
							match.Add(new Match(tmpStart, y - 1, x, x));
						}
						s = tmpStone;
						tmpStart = y;

						if(m_iSize - y < 3) { break; }
					}
				}
				if (m_iSize - tmpStart > 2)
				{
					match.Add(new Match(tmpStart, m_iSize - 1, x, x));
				}
			}
			return match;
		}

		public void Clear ()
		{
			for (int x = 0; x < m_iSize; x++)
			{
				for(int y = 0; y < m_iSize; y++)
				{
					RemoveStone(x,y);
				}
			}
		}

		/// <summary>
		/// Looks along each column, then each row, for two equal stones next to each other or one
		/// apart. It asks the helpers which single swap would complete a run of three. Each helper
		/// returns the furthest cell it examined, and the loop continues after it, so those cells
		/// are not checked twice.
		/// </summary>
		public List<PossibleMatch> FindPossibleMatches ()
		{
			var possibleMatches = new List<PossibleMatch>();
			for (int column = 0; column < m_iSize; column++) {
				int lastCheckedRowForMatch;
				for(int row = 0; row < m_iSize - 2; row = lastCheckedRowForMatch + 1) {
					lastCheckedRowForMatch = row;
					if (m_field[column, row].TypeEquals(m_field[column, row + 1])) {
						if (row - 1 >= 0) {
							// Offset -1 means the cell just before the pair would receive the
							// swapped stone, so the check needs that cell to exist.
							lastCheckedRowForMatch = Mathf.Max(lastCheckedRowForMatch, CheckForPossibleMatch(possibleMatches, column, row, Direction.VERTICAL, -1));
						}
						// Offset 2 targets the cell right after the adjacent pair.
						lastCheckedRowForMatch = Mathf.Max(lastCheckedRowForMatch, CheckForPossibleMatch(possibleMatches, column, row, Direction.VERTICAL, 2));
						continue;
					}
					// The stones at row and row + 2 match, so offset 1 targets the gap between
					// them.
					if (m_field[column, row].TypeEquals(m_field[column, row + 2])) {
						lastCheckedRowForMatch = Mathf.Max(lastCheckedRowForMatch, CheckForPossibleMatch(possibleMatches, column, row, Direction.VERTICAL, 1));
					}
				}
			}
			for (int row = 0; row < m_iSize; row++) {
				int lastCheckedColumnForMatch;
				for(int column = 0; column < m_iSize - 2; column = lastCheckedColumnForMatch + 1) {
					lastCheckedColumnForMatch = column;
					if (m_field[column, row].TypeEquals(m_field[column + 1, row])) {
						if (column - 1 >= 0) {
							lastCheckedColumnForMatch = Mathf.Max(lastCheckedColumnForMatch, CheckForPossibleMatch(possibleMatches, column, row, Direction.HORIZONTAL, -1));
						}
						lastCheckedColumnForMatch = Mathf.Max(lastCheckedColumnForMatch, CheckForPossibleMatch(possibleMatches, column, row, Direction.HORIZONTAL, 2));
						continue;
					}
					if (m_field[column, row].TypeEquals(m_field[column + 2, row])) {
						lastCheckedColumnForMatch = Mathf.Max(lastCheckedColumnForMatch, CheckForPossibleMatch(possibleMatches, column, row, Direction.HORIZONTAL, 1));
					}
				}
			}
			return possibleMatches;
		}

		/// <summary>
		/// Works through the queue from the front. Clearing a block can add new centres when it
		/// hits other super stones, so the chain reaction continues. The counter caps it at 100
		/// blocks.
		/// </summary>
		public void RemoveSuperMatches()
		{
			int i = 0;
			CDralaviaDebug.Log(m_superMatches.Count);
			while (m_superMatches.Count > 0 && i++ < 100)
			{
				var superMatch = m_superMatches[0];
				for(int x = -1; x <= 1; x++)
				{
					for(int y = -1; y <= 1; y++)
					{
						// Cells off the board, and the centre cell that is already empty, are
						// skipped inside RemoveSuperMatchStone.
						RemoveSuperMatchStone(superMatch.centerX + x, superMatch.centerY + y);
					}
				}
				m_superMatches.RemoveAt(0);
				CDralaviaDebug.Log(m_superMatches.Count);
			}
		}


		/// <summary>
		/// Cells already emptied, for example where a crossing match was removed first, are
		/// skipped, so they are neither scored nor pooled twice.
		/// </summary>
		public void RemoveMatch (Match m)
		{
			if (m.direction == Direction.HORIZONTAL)
			{
				for (int x = m.startX; x <= m.endX; x++)
				{
					if (m_field [x, m.startY] != null)
					{
						RemoveMatchStone(m, x, m.startY);
					}
				}
			}
			else
			{
				for (int y = m.startY; y <= m.endY; y++)
				{
					if (m_field [m.startX, y] != null)
					{
						RemoveMatchStone(m, m.startX, y);
					}
				}
			}
		}

		private void RemoveMatchStone(Match match, int x, int y)
		{
			var stone = m_field [x, y];
			RemoveStone(x, y);
			// Example: a run of 4 normal stones scores 4 × 1.5 = 6, and a run of 3 scores 3. A
			// super stone scores 2 and queues a 3 by 3 clear around its cell.
			if(stone.super)
			{
				m_minigame.AddPoints(m_superFactor);
				m_superMatches.Add(new CSuperMatch(x, y));
			}
			else if(match.length > 3)
			{
				m_minigame.AddPoints(m_longFactor);
			}
			else
			{
				m_minigame.AddPoints(1f);
			}
		}

		/// <summary>
		/// Works like RemoveMatchStone, but there is no run length, so normal stones always score
		/// 1.
		/// </summary>
		private void RemoveSuperMatchStone(int x, int y)
		{
			if (x < 0 || x >= m_iSize || y < 0 || y >= m_iSize)
			{
				return;
			}
			if(m_field [x, y] == null)
			{
				return;
			}
			var stone = m_field [x, y];
			RemoveStone(x, y);
			if(stone.super)
			{
				m_minigame.AddPoints(m_superFactor);
				m_superMatches.Add(new CSuperMatch(x, y));
			}
			else
			{
				m_minigame.AddPoints(1f);
			}
		}

		/// <summary>
		/// Marks both hint cells. Passing false instead clears every cell's hint flag; holes are
		/// skipped, since the time can run out while the board refills.
		/// </summary>
		public void SetHint(CHudMinigame_Match3.Swap hint, bool b)
		{
			if(b)
			{
				// This path indexes both cells directly, so both must hold stones.
				m_field[hint.x1, hint.y1].isHinting = b;
				m_field[hint.x2, hint.y2].isHinting = b;
			}
			else
			{
				for (var x = 0; x < m_iSize; x++)
				{
					for(var y = 0; y < m_iSize; y++)
					{
						if (m_field[x, y] != null)
						{
							m_field[x, y].isHinting = false;
						}
					}
				}
			}
		}

		private int CheckForPossibleMatch (List<PossibleMatch> possibleMatches, int x, int y, Direction direction, int swapPositionOffset) {
			if (direction == Direction.VERTICAL) {
				return CheckForPossibleMatchVertical(possibleMatches, x, y, swapPositionOffset);
			} else {
				return CheckForPossibleMatchHorizontal(possibleMatches, x, y, swapPositionOffset);
			}
		}

		/// <summary>
		/// For a pair or gap starting at (x, y), checks the cell at column x + offset in the rows
		/// above and below for a stone that could slide into the slot. For offsets 2 and 1 it also
		/// checks the stone three columns on in the same row. The result is the furthest column
		/// covered, which the caller skips past.
		/// </summary>
		private int CheckForPossibleMatchHorizontal (List<PossibleMatch> possibleMatches, int x, int y, int swapPositionOffset) {
			int lastValidXPosition = x;
			int lastCheckedXPositionForMatch = x;
			if (y > 0 && CanMatch(x, y, x + swapPositionOffset, y - 1)) {
				lastValidXPosition = CheckPossibleMatchBoundAndAddItHorizontal(possibleMatches, x, y, swapPositionOffset, y - 1);
			}
			lastCheckedXPositionForMatch = Mathf.Max(lastValidXPosition, lastCheckedXPositionForMatch);
			if (y < m_iSize -1 && CanMatch(x, y, x + swapPositionOffset, y + 1)) {
				lastValidXPosition = CheckPossibleMatchBoundAndAddItHorizontal(possibleMatches, x, y, swapPositionOffset, y + 1);
			}
			lastCheckedXPositionForMatch = Mathf.Max(lastValidXPosition, lastCheckedXPositionForMatch);
			// Example: A A B A. Swapping columns x + 2 and x + 3 gives A A A B, so the run is x to
			// x + 2.
			if (swapPositionOffset == 2 && x < m_iSize - 3 && CanMatch(x, y, x + 3, y)) {
				lastValidXPosition = x + 2;
				possibleMatches.Add(new PossibleMatch(x, y, lastValidXPosition, y, x + 3, y, x + 2, y));
			}
			else if (swapPositionOffset == 1 && x < m_iSize - 3 && CanMatch(x, y, x + 3, y)) {
				lastValidXPosition = x + 3;
				possibleMatches.Add(new PossibleMatch(x + 1, y, lastValidXPosition, y, x, y, x + 1, y));
			}
			lastCheckedXPositionForMatch = Mathf.Max(lastValidXPosition, lastCheckedXPositionForMatch);
			return lastCheckedXPositionForMatch;
		}

		private int CheckForPossibleMatchVertical (List<PossibleMatch> possibleMatches, int x, int y, int swapPositionOffset) {
			int lastValidYPosition = y;
			int lastCheckedYPositionForMatch = y;
			if (x > 0 && CanMatch(x, y, x - 1, y + swapPositionOffset)) {
				lastValidYPosition = CheckPossibleMatchBoundAndAddItVertical(possibleMatches, x, y, swapPositionOffset, x - 1);
			}
			lastCheckedYPositionForMatch = Mathf.Max(lastValidYPosition, lastCheckedYPositionForMatch);
			if (x < m_iSize -1 && CanMatch(x, y, x + 1, y + swapPositionOffset)) {
				lastValidYPosition = CheckPossibleMatchBoundAndAddItVertical(possibleMatches, x, y, swapPositionOffset, x + 1);
			}
			lastCheckedYPositionForMatch = Mathf.Max(lastValidYPosition, lastCheckedYPositionForMatch);
			if (swapPositionOffset == 2 && y < m_iSize - 3 && CanMatch(x, y, x, y + 3)) {
				lastValidYPosition = y + 2;
				possibleMatches.Add(new PossibleMatch(x, y, x, lastValidYPosition, x, y + 3, x, y + 2));
			}
			else if (swapPositionOffset == 1 && y < m_iSize - 3 && CanMatch(x, y, x, y + 3)) {
				lastValidYPosition = y + 3;
				possibleMatches.Add(new PossibleMatch(x, y + 1, x, lastValidYPosition, x, y, x, y + 1));
			}
			lastCheckedYPositionForMatch = Mathf.Max(lastValidYPosition, lastCheckedYPositionForMatch);
			return lastCheckedYPositionForMatch;
		}

		/// <summary>
		/// The run starts at the slot being filled (x - 1 for offset -1) or at x. It is at least 3
		/// long and grows while the next cell holds the same type as (x, y). The entry is built
		/// from the run's first and last cells and then the two cells of the swap.
		/// </summary>
		private int CheckPossibleMatchBoundAndAddItHorizontal (List<PossibleMatch> possibleMatches, int x, int y, int swapPositionOffset, int swapY) {
			int lastFreeXPosition;
			if (swapPositionOffset == -1) {
				lastFreeXPosition = x - 1;
			} else {
				lastFreeXPosition = x;
			}
			int lastValidXPositionForMatch = lastFreeXPosition + 2;
			for(; lastValidXPositionForMatch < m_iSize - 1 && CanMatch(x, y, lastValidXPositionForMatch + 1, y); lastValidXPositionForMatch++) {
			}
			possibleMatches.Add(new PossibleMatch(lastFreeXPosition, y, lastValidXPositionForMatch, y, x + swapPositionOffset, swapY, x + swapPositionOffset, y));
			return lastValidXPositionForMatch;
		}

		/// <summary>
		/// Mirrors the horizontal version along y. swapX is the neighbouring column that holds the
		/// stone to move.
		/// </summary>
		private int CheckPossibleMatchBoundAndAddItVertical (List<PossibleMatch> possibleMatches, int x, int y, int swapPositionOffset, int swapX) {
			int lastFreeYPosition;
			if (swapPositionOffset == -1) {
				lastFreeYPosition = y - 1;
			} else {
				lastFreeYPosition = y;
			}
			int lastValidYPositionForMatch = lastFreeYPosition + 2;
			for(; lastValidYPositionForMatch < m_iSize - 1 && CanMatch(x, y, x, lastValidYPositionForMatch + 1); lastValidYPositionForMatch++) {
			}
			possibleMatches.Add(new PossibleMatch(x, lastFreeYPosition, x, lastValidYPositionForMatch, swapX, y + swapPositionOffset, x, y + swapPositionOffset));
			return lastValidYPositionForMatch;
		}

		/// <summary>
		/// Returns false when either cell is empty. It does no bounds check, so callers keep
		/// indices inside the grid.
		/// </summary>
		private bool CanMatch (int x1, int y1, int x2, int y2) {
			return  m_field[x1, y1] != null && m_field[x2, y2] != null && m_field[x1, y1].type == m_field[x2, y2].type;
		}

		/// <summary>
		/// Treats higher y as above. In each column, stones above a hole drop by the gap size, and
		/// once no stone is left above, new stones from the factory fill the rest. Example: a
		/// column of stone, hole, hole, S, T, hole. S moves to 1, T moves to 2, and a new stone
		/// fills 3. Later outer passes fill 4 and 5. Only newly created stones are returned.
		/// </summary>
		public List<CStone> FillHoles ()
		{
			var newStones = new List<CStone>();
			for (int x = 0; x < m_iSize; x++)
			{
				for(int y = 0; y < m_iSize; y++)
				{
					if(m_field[x, y] == null) // hole
					{
						int gap = 1;
						// find jewel above or top of board
						while(y+gap < m_iSize && m_field[x, y+gap] == null)
						{
							gap++; // skip to a jewel is found
						}
						// we have found a stone
						if (y + gap < m_iSize)
						{
							for(int yy = y; yy < m_iSize - gap; yy++)
							{
								if (m_field[x, yy] != null) // not hole
								{
									// A cell that still holds a stone ends the current gap, so the
									// gap search starts again at 1.
									gap = 1;
									continue;
								}
								var jewelPlusGap = m_field[x, yy+gap];
								// found jewel
								if (jewelPlusGap != null)
								{
									PullDownStone(x, gap, yy, jewelPlusGap);
								}
								// found another hole
								else
								{
									// Grows the gap until a stone is found further up or the top
									// of the board is reached.
									do {
										gap++;
										if(yy+gap < m_iSize)
										{
											jewelPlusGap = m_field[x, yy+gap];
										}
										else
										{
											jewelPlusGap = null;
										}
									} while (yy+gap < m_iSize && jewelPlusGap == null);
									// we have an upper jewel with holes below -> pull down and fill from gap
									if(yy + gap < m_iSize)
									{
										PullDownStone(x, gap, yy, jewelPlusGap);
									}
									// we have hit the top -> just fill from here
									else
									{
										var r = factory.GetStone();
										SetStone(x, yy, r);
										newStones.Add(r);
									}
								}
							}
						}
						else
						{
							for (int yy = y; yy < m_iSize; yy++)
							{
								var newStone = factory.GetStone();
								SetStone(x, yy, newStone);
								newStones.Add(newStone);
							}
						}
					} // end hole
				}
			}
			return newStones;
		}
		/// <summary>
		/// Reads isMoving on every cell, so it expects a full board with no holes.
		/// </summary>
		public bool StonesMoving()
		{
			for (int x = 0; x < m_iSize; x++)
			{
				for(int y = 0; y < m_iSize; y++)
				{
					if (m_field[x,y].isMoving)
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// SetStone updates the stone's coordinates. The old cell is cleared without returning
		/// anything to the pool, because the same stone now sits lower.
		/// </summary>
		private void PullDownStone (int x, int gap, int yy, CStone jewelPlusGap)
		{
			SetStone (x, yy, jewelPlusGap);
			SetStone (x, yy+gap, null);
		}

		public void SetStone (int x, int y, CStone stone)
		{
			// update stone position
			if (stone != null)
			{
				stone.x = x;
				stone.y = y;
			}
			// update field
			m_field [x, y] = stone;
		}

		/// <summary>
		/// Does nothing on an empty cell. Otherwise the stone goes back to the pool before the cell
		/// is emptied.
		/// </summary>
		private void RemoveStone (int x, int y)
		{
			if (m_field[x,y] != null)
			{
				m_field[x,y].ReturnToPool();
				m_field[x,y] = null;
			}
		}
	}


	#region Hitbox

	/// <summary>
	/// Unity calls OnMouseDown and OnMouseDrag when this object's collider is clicked or dragged.
	/// Both are passed on to the minigame, which must be assigned.
	/// </summary>
	class CMatch3Hitbox : MonoBehaviour
	{
		public CHudMinigame_Match3 minigame;
		
		void OnMouseDown()
		{
			minigame.MouseDown();
		}
		
		
		void OnMouseDrag()
		{
			minigame.MouseDrag();
		}
	}
	#endregion
}
