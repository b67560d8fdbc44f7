using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Utils
{
    /// <summary>
    /// Queue whose taken items can be returned to the front. Not thread-safe; use
    /// SynchronizedPutbackQueue for shared access.
    /// </summary>
    public class PutbackQueue<T> : IPutbackQueue<T>
    {
        private readonly LinkedList<T> _elements = new LinkedList<T>();

        /// <summary>
        /// Adds a new element to the end of the queue.
        /// </summary>
        /// <param name="newElement"></param>
        /// <returns></returns>
        public IPutbackQueue<T> Enqueue(T newElement)
        {
            _elements.AddLast(newElement);
            return this;
        }

        /// <summary>
        /// Removes a specified number of items from the queue.
        /// Idempotent: will return an empty list if there is nothing left to remove.
        /// </summary>
        /// <param name="maxNumberOfElements">Limits how many elements can be in the returned list.</param>
        /// <returns></returns>
        public List<T> Dequeue(int maxNumberOfElements = int.MaxValue)
        {
            var result = new List<T>();
            // Stops at the limit or when the queue is empty. A zero or negative limit returns an
            // empty list and leaves the queue untouched.
            for (; maxNumberOfElements > 0 && _elements.Count > 0; maxNumberOfElements--)
            {
                result.Add(_elements.First());
                _elements.RemoveFirst();
            }
            return result;
        }

        /// <summary>
        /// Puts the list of elements back onto the queue.
        /// </summary>
        /// <param name="elements"></param>
        public void UnDequeue(List<T> elements)
        {
            if (elements == null)
            {
                return;
            }
            // Walks the list from its end so that the original order is restored at the front:
            // queue [C] plus UnDequeue([A, B]) gives [A, B, C]. The caller's list is emptied.
            while (elements.Count > 0)
            {
                _elements.AddFirst(elements.Last());
                elements.RemoveAt(elements.Count - 1);
            }
        }

        /// <summary>
        /// Number of items currently in the queue.
        /// </summary>
        public int Count => _elements.Count;

        /// <summary>
        /// Copies all the elements in the queue (without removing anything)
        /// </summary>
        /// <returns></returns>
        public T[] ToArray()
        {
            return _elements.ToArray();
        }
    }

    /// <summary>
    /// Each call is locked on its own, so a Dequeue followed by UnDequeue is not atomic and other
    /// threads' calls can interleave between them.
    /// </summary>
    public class SynchronizedPutbackQueue<T> : IPutbackQueue<T>
    {
        private readonly IPutbackQueue<T> _backingStore;
        private readonly object _lock;
        public SynchronizedPutbackQueue(IPutbackQueue<T> backingStore = null)
        {
            // The lock covers only calls made through this wrapper, not direct use of the backing
            // store.
            _backingStore = backingStore ?? new PutbackQueue<T>();
            _lock = new object();
        }

        /// <summary>
        /// Adds a new element to the end of the queue.
        /// </summary>
        /// <param name="newElement"></param>
        /// <returns></returns>
        public IPutbackQueue<T> Enqueue(T newElement)
        {
            lock (_lock)
            {
                _backingStore.Enqueue(newElement);
            }
            // Returns the wrapper rather than the store, so chained calls stay locked.
            return this;
        }

        /// <summary>
        /// Removes a specified number of items from the queue.
        /// Idempotent: will return an empty list if there is nothing left to remove.
        /// </summary>
        /// <param name="maxNumberOfElements">Limits how many elements can be in the returned list.</param>
        /// <returns></returns>
        public List<T> Dequeue(int maxNumberOfElements = int.MaxValue)
        {
            lock (_lock)
            {
                return _backingStore.Dequeue(maxNumberOfElements);
            }
        }

        /// <summary>
        /// Puts the list of elements back onto the queue.
        /// </summary>
        /// <param name="elements"></param>
        public void UnDequeue(List<T> elements)
        {
            lock (_lock)
            {
                _backingStore.UnDequeue(elements);
            }
        }

        /// <summary>
        /// Number of items currently in the queue.
        /// </summary>
        public int Count
        {
            get
            {
                lock (_lock)
                {
                    return _backingStore.Count;
                }
            }
        }

        /// <summary>
        /// Copies all the elements in the queue (without removing anything)
        /// </summary>
        /// <returns></returns>
        public T[] ToArray()
        {
            lock (_lock)
            {
                return _backingStore.ToArray();
            }
        }
    }
}
