/*
 * Wraps a List so adds, removes and clears run under one private lock, and enumeration walks a
 * copy taken under that lock, letting callers iterate while other threads change the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms.Services.Caches
{
    /// <summary>
    /// Basic Locking list with support for ReadOnlyList and locking methods for adding and removing items.
    /// </summary>
    public class LockingList<Type> : IEnumerable<Type>, System.Collections.IEnumerable
    {
        private List<Type> _list;
        private object _listLock = new object();
        public LockingList() 
        {
            _list = new List<Type>();
        }

        /// <summary>
        /// Gets ReadOnyList of Type (via copy)
        /// </summary>
        protected virtual IList<Type> ReadOnlyList 
        {
            // ToList copies the items inside the lock, so an enumerator keeps working on that
            // snapshot even if items are added or removed afterward.
            get { lock (_listLock) return _list.ToList().AsReadOnly(); } 
        }

        public virtual void Add(Type item)
        {
            lock(_listLock)
                _list.Add(item);
        }

        public virtual void Remove(Type item)
        {
            lock(_listLock)
                _list.Remove(item);
        }

        /// <summary>
        /// Holds the lock across the whole loop, so other locked calls see the batch either not
        /// started or finished; each item drops only its first match.
        /// </summary>
        public virtual void Remove(IEnumerable<Type> items)
        {
            lock (_listLock)
                foreach(var item in items)
                {
                    _list.Remove(item);
                }
        }

        public virtual void Clear()
        {
            lock (_listLock)
                _list.Clear();
        }

        public int Count => _list.Count;

        public IEnumerator<Type> GetEnumerator()
        {
            return ReadOnlyList.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return ReadOnlyList.GetEnumerator();
        }
    }
}
