// Stand-in for Infragistics WPF core collections (InfragisticsWPF, Infragistics.Collections), not served by any registry.
// Written minimally for the repo's Infragistics fragments (071, 068).
namespace Infragistics.Collections
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>A list holding its items through weak references.</summary>
    public class WeakList<T> : IEnumerable<T> where T : class
    {
        private readonly List<WeakReference> items = new List<WeakReference>();

        public int Count => this.items.Count;

        public void Add(T item) => this.items.Add(new WeakReference(item));

        public bool Remove(T item)
        {
            int i = this.items.FindIndex(w => ReferenceEquals(w.Target, item));
            if (i < 0)
                return false;
            this.items.RemoveAt(i);
            return true;
        }

        public void Clear() => this.items.Clear();

        public void Compact() => this.items.RemoveAll(w => !w.IsAlive);

        public IEnumerator<T> GetEnumerator() => this.items.Select(w => w.Target as T).Where(t => t != null).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => this.GetEnumerator();
    }
}

