/*
 * Pairs an item with a priority and compares nodes by priority alone, with the lower one first.
 * Int priorities from the heap are stored here as float.
 */
using System;

class PriorityQueueNode<T>: IComparable
{
    public PriorityQueueNode(T item, float priority)
    {
        Item = item;
        Priority = priority;
    }
    public T Item { get; private set; }
    public float Priority { get; private set; }

    public int CompareTo(Object obj)
    {
        var n = obj as PriorityQueueNode<T>;
        return Priority.CompareTo(n.Priority);
    }
}
