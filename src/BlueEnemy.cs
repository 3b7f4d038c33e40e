/*
 * A Blue-type enemy whose movement and attacks are limited to the four diagonal quadrants around
 * its own cell, out to AttackRange. RemoveObstaclesFrom gives each quadrant a corner that starts
 * at AttackRange. Blocking cells inside a quadrant pull its corner in. The method keeps only
 * candidate cells inside the resulting boxes. FindAttackPath keeps cells on exact diagonals within
 * range.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BlueEnemy : Enemy {
    private MyHero _unit;

    public override void Initialize() {
        // Type is set before base.Initialize so it is already in place when the shared enemy setup
        // runs.
        Type = Types.Blue;
        base.Initialize();
    }
    public override List<Cell> RemoveObstaclesFrom(List<Cell> list, List<Cell> ignore) {
        List<Cell> obstacles = new List<Cell>();
        // This points to the same list as the input, but FindAll below builds a new list, so the
        // caller's list is not changed.
        List<Cell> moveable = list;
        // Each corner starts AttackRange cells away diagonally; e.g. at (3,3) with range 2,
        // upright is (5,5) and downleft is (1,1).
        Vector2 upleft = new Vector2(-AttackRange, AttackRange) + Cell.OffsetCoord;
        Vector2 upright = new Vector2(AttackRange, AttackRange) + Cell.OffsetCoord;
        Vector2 downright = new Vector2(AttackRange, -AttackRange) + Cell.OffsetCoord;
        Vector2 downleft = new Vector2(-AttackRange, -AttackRange) + Cell.OffsetCoord;
        foreach (Cell cell in list) {
            // The unit's own cell never counts as an obstacle even if IsCellMovableTo rejects it.
            if (!IsCellMovableTo(cell) && cell.OffsetCoord != Cell.OffsetCoord) {
                obstacles.Add(cell);
            }
        }
        // Cells in ignore are never treated as blocking.
        foreach (Cell cell in ignore) {
            if (obstacles.Contains(cell))
                obstacles.Remove(cell);
        }

        // An obstacle strictly inside a quadrant and strictly inside its current corner becomes
        // the new corner. At (3,3), range 2, an obstacle at (4,4) moves upright from (5,5) to
        // (4,4). An obstacle sharing a row or column with the corner is not taken.
        foreach (Cell cell in obstacles) {
            upright = (upright.x > cell.OffsetCoord.x && upright.y > cell.OffsetCoord.y && cell.OffsetCoord.x > Cell.OffsetCoord.x && cell.OffsetCoord.y > Cell.OffsetCoord.y) ? cell.OffsetCoord : upright;
            upleft = (upleft.x < cell.OffsetCoord.x && upleft.y > cell.OffsetCoord.y && cell.OffsetCoord.x < Cell.OffsetCoord.x && cell.OffsetCoord.y > Cell.OffsetCoord.y) ? cell.OffsetCoord : upleft;
            downright = (downright.x > cell.OffsetCoord.x && downright.y < cell.OffsetCoord.y && cell.OffsetCoord.x > Cell.OffsetCoord.x && cell.OffsetCoord.y < Cell.OffsetCoord.y) ? cell.OffsetCoord : downright;
            downleft = (downleft.x < cell.OffsetCoord.x && downleft.y < cell.OffsetCoord.y && cell.OffsetCoord.x < Cell.OffsetCoord.x && cell.OffsetCoord.y < Cell.OffsetCoord.y) ? cell.OffsetCoord : downleft;
        }

        // A cell is kept only if it lies strictly off both axes of the unit's cell and inside a
        // quadrant's box, corner included. So the obstacle cell itself stays and cells beyond it
        // go; with upright at (4,4), (5,5) is dropped.
        return moveable.FindAll((cell) => {
            return (upright.x >= cell.OffsetCoord.x && upright.y >= cell.OffsetCoord.y && cell.OffsetCoord.x > Cell.OffsetCoord.x && cell.OffsetCoord.y > Cell.OffsetCoord.y) ||
            (upleft.x <= cell.OffsetCoord.x && upleft.y >= cell.OffsetCoord.y && cell.OffsetCoord.x < Cell.OffsetCoord.x && cell.OffsetCoord.y > Cell.OffsetCoord.y) ||
            (downright.x >= cell.OffsetCoord.x && downright.y <= cell.OffsetCoord.y && cell.OffsetCoord.x > Cell.OffsetCoord.x && cell.OffsetCoord.y < Cell.OffsetCoord.y) ||
            (downleft.x <= cell.OffsetCoord.x && downleft.y <= cell.OffsetCoord.y && cell.OffsetCoord.x < Cell.OffsetCoord.x && cell.OffsetCoord.y < Cell.OffsetCoord.y);
        });
    }
    public override List<Cell> FindAttackPath(List<Cell> cells) {
        List<Cell> Attackable = new List<Cell>();
        foreach (Cell cell in cells) {
            // Absolute per-axis distance; equal components mean the cell is on a diagonal, e.g.
            // (5,1) from (3,3) gives (2,2) and is kept, while (5,2) gives (2,1) and is not.
            Vector2 dist = Cell.OffsetCoord - cell.OffsetCoord;
            dist.x = Mathf.Abs(dist.x);
            dist.y = Mathf.Abs(dist.y);
            if (dist.x == dist.y && dist.x <= AttackRange) {
                Attackable.Add(cell);
            }
        }
        // The unit's own cell has distance (0,0), which passes the test above, so it is removed
        // here.
        Attackable.Remove(Cell);
        return Attackable;
    }
}
