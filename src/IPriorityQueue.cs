/// <summary>
/// A queue that hands out its items lowest priority first.
/// </summary>
interface IPriorityQueue<T>
{
    int Count { get; }
    void Enqueue(T item, int priority);
    T Dequeue();
}
