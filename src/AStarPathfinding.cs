/*
 * Finds a shortest route between two graph nodes with A*, pulling nodes from a binary heap ordered
 * by the distance travelled plus the nodes' own distance estimate to the destination. The returned
 * list runs from the destination back toward the origin and leaves the origin out.
 */
using System;
using System.Collections.Generic;

class AStarPathfinding: IPathfinding
{
    public override List<T> FindPath<T>(Dictionary<T, Dictionary<T, int>> edges, T originNode, T destinationNode)
    {
        IPriorityQueue<T> queue = new HeapPriorityQueue<T>();
        queue.Enqueue(originNode, 0);
        Dictionary<T, T> parents = new Dictionary<T, T>();
        parents.Add(originNode, default(T));
        Dictionary<T, int> distances = new Dictionary<T, int>();
        distances.Add(originNode, 0);
        while (queue.Count != 0)
        {
            T currentNode = queue.Dequeue();
            // The search stops as soon as the destination is taken from the queue, so nodes still
            // waiting are never expanded.
            if (currentNode.Equals(destinationNode)) break;
            List<T> neigbours = GetNeigbours(edges, currentNode);
            foreach(T node in neigbours)
            {
                int distance = distances[currentNode] + edges[currentNode][node];
                // A node is queued again whenever a shorter distance to it is found. Older, worse
                // entries stay in the heap and are expanded again when they come out.
                if (!distances.ContainsKey(node) || distance < distances[node])
                {
                    distances[node] = distance;
                    parents[node] = currentNode;
                    // The priority is the distance so far plus the estimate, e.g. distance 5 and
                    // GetDistance 3 give 8.
                    int priority = distance + Heuristic(destinationNode, node);
                    queue.Enqueue(node, priority);
                }
            }

        }
        List<T> path = new List<T>();
        // If the destination was never reached, or is the origin itself, the result is an empty list.
        if (!parents.ContainsKey(destinationNode) || destinationNode.Equals(originNode)) return path;
        path.Add(destinationNode);
        T parent = destinationNode;
        // The loop walks parent links back until the next parent is the origin. For A→B→C with
        // destination C, the path is [C, B].
        while (!parents[parent].Equals(originNode))
        {
            T p = parents[parent];
            path.Add(p);
            parent = p;
        }
        return path;
    }

    private int Heuristic<T>(T a, T b) where T: IGraphNode
    {
        return a.GetDistance(b);
    }
}
