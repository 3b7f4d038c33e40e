/*
 * Keeps a binary min-heap in a list, where the children of index i sit at 2i+1 and 2i+2. Enqueue
 * appends and swaps upward, and Dequeue moves the last entry to the root and swaps it downward, so
 * the lowest priority always comes out first.
 */
using System;
using System.Collections.Generic;

class HeapPriorityQueue<T>: IPriorityQueue<T>
{
    private List<PriorityQueueNode<T>> _queue;

    public HeapPriorityQueue()
    {
        _queue = new List<PriorityQueueNode<T>>();
    }

    public int Count
    {
        get { return _queue.Count; }
    }

    public void Enqueue(T item, int priority)
    {
        _queue.Add(new PriorityQueueNode<T>(item, priority));
        int i = _queue.Count - 1;
        while (i > 0)
        {
            // The parent index is integer division, e.g. i=4 gives 1 and i=3 gives 1.
            int parent = (i - 1) / 2;
            if (_queue[i].CompareTo(_queue[parent]) >= 0) break;
            var tmp = _queue[i];
            _queue[i] = _queue[parent];
            _queue[parent] = tmp;
            i = parent;
        }
 
    }
    public T Dequeue()
    {
        // The queue must be non-empty, because _queue[0] on an empty list throws.
        int l = _queue.Count - 1;
        var removedValue = _queue[0];
        _queue[0] = _queue[l];
        _queue.RemoveAt(l);

        // After the removal, l is the last valid index of the shortened list.
        l--;
        int index = 0;
        while (true)
        {
            int child1 = 2 * index + 1;
            if (child1 > l) break;
            int child2 = child1 + 1;
            // The node swaps with its smaller child. Ties stop the sift, so equal priorities come
            // out in no fixed order.
            if (child2 <= l && _queue[child2].CompareTo(_queue[child1]) < 0) child1 = child2;
            if (_queue[index].CompareTo(_queue[child1]) <= 0) break;
            var tmp = _queue[index];
            _queue[index] = _queue[child1];
            _queue[child1] = tmp;
            index = child1;
        }

        return removedValue.Item;
    }
}
