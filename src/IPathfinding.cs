/*
 * The abstract base for path finders, where edges[a][b] is the cost of stepping from node a to
 * node b.
 */
using System.Collections.Generic;
using System.Linq;

public abstract class IPathfinding
{
    public abstract List<T> FindPath<T>(Dictionary<T, Dictionary<T, int>> edges, T originNode, T destinationNode) where T : IGraphNode;

    protected List<T> GetNeigbours<T>(Dictionary<T, Dictionary<T, int>> edges, T node) where T: IGraphNode
    {
        // A node with no entry in the map gets an empty neighbour list instead of an exception.
        if (!edges.ContainsKey(node)) return new List<T>();
        return edges[node].Keys.ToList();
    }
}
