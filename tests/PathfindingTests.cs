using System.Collections.Generic;
using System.Linq;
using Xunit;

public class PathfindingTests
{
	class Node : IGraphNode
	{
		public int X, Y;
		public int GetDistance(IGraphNode other) { var n = (Node)other; return System.Math.Abs(X - n.X) + System.Math.Abs(Y - n.Y); }
	}

	// A 3x3 grid of nodes joined to their orthogonal neighbours at cost 1, less the blocked ones.
	static (Dictionary<Node, Dictionary<Node, int>>, Node[,]) Grid(params (int, int)[] blocked)
	{
		var nodes = new Node[3, 3];
		for (int x = 0; x < 3; x++) for (int y = 0; y < 3; y++) nodes[x, y] = new Node { X = x, Y = y };
		var edges = new Dictionary<Node, Dictionary<Node, int>>();
		foreach (var n in nodes)
		{
			if (blocked.Contains((n.X, n.Y))) continue;
			edges[n] = new Dictionary<Node, int>();
			foreach (var m in nodes)
				if (n.GetDistance(m) == 1 && !blocked.Contains((m.X, m.Y))) edges[n][m] = 1;
		}
		return (edges, nodes);
	}

	[Fact]
	public void FindsTheShortestPathAroundABlockedNodeDestinationFirst()
	{
		var (edges, n) = Grid((1, 0), (1, 1));
		var path = new AStarPathfinding().FindPath(edges, n[0, 0], n[2, 0]);
		Assert.Equal(new[] { n[2, 0], n[2, 1], n[2, 2], n[1, 2], n[0, 2], n[0, 1] }, path);
	}

	[Fact]
	public void AnUnreachableNodeGivesAnEmptyPath()
	{
		var (edges, n) = Grid((1, 0), (1, 1), (1, 2));
		Assert.Empty(new AStarPathfinding().FindPath(edges, n[0, 0], n[2, 0]));
	}

	[Fact]
	public void TheHeapHandsOutTheLowestPriorityFirst()
	{
		IPriorityQueue<string> queue = new HeapPriorityQueue<string>();
		foreach (var (item, p) in new[] { ("c", 5), ("a", 1), ("d", 9), ("b", 3), ("e", 2) }) queue.Enqueue(item, p);
		var order = new List<string>();
		while (queue.Count > 0) order.Add(queue.Dequeue());
		Assert.Equal(new[] { "a", "e", "b", "c", "d" }, order);
	}
}
