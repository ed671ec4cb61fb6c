/*
 * Plain value types for grid matches: a found run of cells, a center cell, and a run that swapping
 * two cells would complete.
 */
using UnityEngine;

namespace LanviVia
{
	public struct Match
	{
	    public int startX;
	    public int startY;
	    public int endX;
	    public int endY;
	    public int length;
	    public Direction direction;

	    /// <summary>
	    /// Arguments come as start X, end X, start Y, end Y, unlike PossibleMatch. Length counts
	    /// both ends, e.g. (2,3) to (2,5) is vertical with length 3; equal start and end columns,
	    /// including a single cell, count as vertical.
	    /// </summary>
	    public Match(int sX, int eX, int sY, int eY)
	    {
	        this.startX = sX;
	        this.startY = sY;
	        this.endX = eX;
	        this.endY = eY;

	        if (this.startX == this.endX)
	        {
	            this.direction = Direction.VERTICAL;
	            this.length = (this.endY - this.startY) + 1;
	        }
	        else
	        {
	            this.direction = Direction.HORIZONTAL;
	            this.length = (this.endX - this.startX) + 1;
	        }
	    }

	    public override string ToString()
	    {
	        return (base.ToString() + "(" + startX + "," + startY + ") -> (" + endX + "," + endY + ")");
	    }
	}
	
	public struct CSuperMatch
	{
	    public int centerX;
	    public int centerY;
	    
	    public CSuperMatch(int cX, int cY)
	    {
	        this.centerX = cX;
	        this.centerY = cY;
	    }
	}

	public struct PossibleMatch
	{
	    public int startX;
	    public int startY;
	    public int endX;
	    public int endY;
		/// <summary>
		/// swapX/swapY and swapX2/swapY2 hold the two swap cells as given.
		/// </summary>
		public int swapX;
		public int swapY;
		public int swapX2;
		public int swapY2;
	    public Direction direction;

	    public PossibleMatch(int sX, int sY, int eX, int eY, int swX, int swY, int swX2, int swY2)
	    {
	        this.startX = sX;
	        this.startY = sY;
	        this.endX = eX;
	        this.endY = eY;
			this.swapX = swX;
			this.swapY = swY;
			this.swapX2 = swX2;
			this.swapY2 = swY2;

			if (this.startX == this.endX)
				this.direction = Direction.VERTICAL;
			else
				this.direction = Direction.HORIZONTAL;
	    }
	}
}
