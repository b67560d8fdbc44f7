using System.Collections.Generic;

namespace cyroRel.Utils
{
    /// <summary>
    /// A queue whose dequeued elements can be put back at its head.
    /// </summary>
    public interface IPutbackQueue<T>
    {
        IPutbackQueue<T> Enqueue(T newElement);

        List<T> Dequeue(int maxNumberOfElements = int.MaxValue);

        void UnDequeue(List<T> elements);

        int Count { get; }

        T[] ToArray();
    }
}
