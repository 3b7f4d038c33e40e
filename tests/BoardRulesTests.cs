/*
 * Checks the board rules of a generated first level by calling grid, hero and enemy methods
 * directly instead of sending input. Each test starts a campaign, and most then lay out a known
 * board with Play.Board. The cells a method returns are compared as sorted text of "x,y" pairs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BoardRulesTests
{
	static string Cells(System.Collections.Generic.IEnumerable<Cell> cells)
	{
		// Sorting the pairs as strings makes the comparison ignore the order in which a method
		// returns its cells. This works because all coordinates here are single digits.
		return string.Join(" ", cells.Select(c => c.OffsetCoord.x + "," + c.OffsetCoord.y).OrderBy(s => s));
	}

	[Fact]
	public void TheGeneratorFillsTheBoardWithOneExitOneUpgradeTileAndUnitsOnTheirOwnCells()
	{
		Play.Campaign();
		var grid = Play.Grid;
		// 48 cells is the six-by-eight board: x runs from 0 to 5 and y from 0 to 7.
		Assert.Equal(48, grid.Cells.Count);
		Assert.Single(grid.Cells, c => c.IsExit);
		Assert.Single(grid.Cells, c => c.IsUpgrade);
		Assert.Equal(0, grid.Hero.Cell.OffsetCoord.y);
		Assert.Equal(grid.Units.Count, grid.Units.Select(u => u.Cell).Distinct().Count());
		Assert.All(grid.Units, u => Assert.True(u.Cell.IsTaken && !u.Cell.IsExit && !u.Cell.IsUpgrade && u.Cell.Obstacle == "None"));
		Assert.All(grid.Units.Where(u => u is Enemy), u => Assert.True(u.Cell.GetDistance(grid.Hero.Cell) > 2));
		Assert.All(grid.Items, i => Assert.False(i.Cell.IsTaken));
	}

	[Fact]
	public void TheHeroMovesToFreeNeighboursAndTheExitButNotOntoTakenCells()
	{
		Play.Campaign();
		Play.Board((4, 7), ("YellowSoldier", 3, 7));
		// Play.Board marks the exit at 5,7 as taken, yet it is still offered as a destination. The
		// soldier's cell at 3,7 is left out.
		Assert.Equal("4,6 5,7", Cells(Play.Grid.Hero.GetMovableDestination(Play.Grid.Cells)));
	}

	/// <summary>
	/// From 3,3 the red soldier reaches up to three cells straight along its row and column, so 3,7
	/// is out. The blue soldier reaches up to two steps along each diagonal.
	/// </summary>
	[Theory]
	[InlineData("RedSoldier", "0,3 1,3 2,3 3,0 3,1 3,2 3,4 3,5 3,6 4,3 5,3")]
	[InlineData("BlueSoldier", "1,1 1,5 2,2 2,4 4,2 4,4 5,1 5,5")]
	public void EachEnemyAttacksInItsOwnPattern(string enemy, string reach)
	{
		Play.Campaign();
		Play.Board((0, 7), (enemy, 3, 3));
		var unit = Play.Grid.Units.Find(u => u is Enemy);
		Assert.Equal(reach, Cells(unit.FindAttackPath(Play.Grid.Cells)));
	}

	[Fact]
	public void AnObstacleHidesTheCellsBehindItFromAnEnemyButNotItsOwnCell()
	{
		Play.Campaign();
		Play.Board((0, 7), ("RedSoldier", 3, 3));
		var unit = Play.Grid.Units.Find(u => u is Enemy);
		// A taken cell at 3,5 blocks the upward line. 3,5 itself stays in the result, 3,6 behind
		// it drops out, and the downward cell 3,1 is unaffected.
		Play.At(3, 5).IsTaken = true;
		var seen = unit.RemoveObstaclesFrom(unit.FindAttackPath(Play.Grid.Cells), new System.Collections.Generic.List<Cell>());
		Assert.Contains(Play.At(3, 5), seen);
		Assert.DoesNotContain(Play.At(3, 6), seen);
		Assert.Contains(Play.At(3, 1), seen);
	}
}
