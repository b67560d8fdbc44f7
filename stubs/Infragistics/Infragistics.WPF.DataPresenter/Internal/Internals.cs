// Stand-in for Infragistics WPF internals (Infragistics.WPF.DataPresenter), not served by any registry.
// Written minimally for the repo's fragment 071 (private half of Field and FieldLayout).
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

namespace Infragistics.Windows.DataPresenter.Internal
{
    /// <summary>The template records a layout keeps for measuring.</summary>
    internal class TemplateDataRecordCache
    {
        internal TemplateDataRecordCache(FieldLayout fieldLayout)
        {
            this.FieldLayout = fieldLayout;
        }

        internal FieldLayout FieldLayout { get; }

        internal bool IsInitializingCache { get; private set; }

        internal int CacheVersion { get; private set; }

        internal void BumpCacheVersion(bool releaseTemplateCache)
        {
            this.CacheVersion++;
        }
    }
}

