/*
 * Checks the hero's path search on a cleared board, and a heap priority queue on its own.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

public class PathfindingTests
{
	/// <summary>
	/// Unlike the board tests, this keeps the order FindPath returns, because the order is part of
	/// what is checked.
	/// </summary>
	static string Cells(IEnumerable<Cell> cells) { return string.Join(" ", cells.Select(c => c.OffsetCoord.x + "," + c.OffsetCoord.y)); }

	[Fact]
	public void FindsTheShortestPathAroundTakenCellsDestinationFirst()
	{
		Play.Campaign();
		Play.Board((0, 0));
		Play.At(1, 0).IsTaken = Play.At(1, 1).IsTaken = true;
		var hero = Play.Grid.Hero;
		// With 1,0 and 1,1 taken, the path from 0,0 goes up to 0,2, across to 2,2 and down to 2,0.
		// The path is listed destination first and leaves out the start cell.
		Assert.Equal("2,0 2,1 2,2 1,2 0,2 0,1", Cells(hero.FindPath(hero.GetGraphEdges(Play.Grid.Cells), Play.At(2, 0))));
	}

	[Fact]
	public void AnUnreachableCellOrTheOwnCellGivesAnEmptyPath()
	{
		Play.Campaign();
		Play.Board((0, 0));
		// Taking the whole x=1 column cuts the board in two, so 2,0 cannot be reached.
		for (int y = 0; y < 8; y++) Play.At(1, y).IsTaken = true;
		var hero = Play.Grid.Hero;
		Assert.Empty(hero.FindPath(hero.GetGraphEdges(Play.Grid.Cells), Play.At(2, 0)));
		Assert.Empty(hero.FindPath(hero.GetGraphEdges(Play.Grid.Cells), Play.At(0, 0)));
	}

	[Fact]
	public void TheHeapHandsOutTheLowestPriorityFirst()
	{
		IPriorityQueue<string> queue = new HeapPriorityQueue<string>();
		foreach (var (item, p) in new[] { ("c", 5), ("a", 1), ("d", 9), ("b", 3), ("e", 2) }) queue.Enqueue(item, p);
		var order = new List<string>();
		while (queue.Count > 0) order.Add(queue.Dequeue());
		// Items come out in ascending priority: a(1), e(2), b(3), c(5), d(9).
		Assert.Equal(new[] { "a", "e", "b", "c", "d" }, order);
	}
}
