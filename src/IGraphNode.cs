/// <summary>
/// A node of a graph that AStarPathfinding searches; GetDistance is its heuristic.
/// </summary>
public interface IGraphNode
{
    int GetDistance(IGraphNode other);
}
