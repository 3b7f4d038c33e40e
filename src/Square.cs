/*
 * Square-grid rules: cells are neighbours when their offset coordinates differ by one step east,
 * west, north or south, and distance counts those steps.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Square : Cell 
{
	protected static readonly Vector2[] _directions = {
		new Vector2(1, 0),// EAST
		new Vector2(-1, 0),// WEST
		new Vector2(0, 1),// NORTH
		new Vector2(0, -1)// SOUTH
	};

	public override int GetDistance(Cell other) 
    {
		// Manhattan distance, for example (1,2) to (4,0) gives 3 + 2 = 5.
		return (int)(Mathf.Abs(OffsetCoord.x - other.OffsetCoord.x) +
					 Mathf.Abs(OffsetCoord.y - other.OffsetCoord.y));
	}


	public override List<Cell> GetNeighbours(List<Cell> cells) 
    {
		List<Cell> result = new List<Cell>();
		for(var i=0; i<_directions.Length; i++) 
        {
			var dir = _directions[i];
			Cell n = cells.Find(c=>c.OffsetCoord.Equals(OffsetCoord+dir));
			// Missing cells are skipped, so a cell on the edge returns fewer than four neighbours.
			if(n == null)
				continue;

			result.Add(n);
        }
		return result;
	}

}
