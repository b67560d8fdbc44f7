using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Serilog;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// A list whose every access takes a lock and that logs its changes under its name; SearchURI keeps its attributes
    /// in one ("SearchURI Attributes"). IUseLoggingLock: the lock object is recreated when a deserialised instance
    /// arrives without one.
    /// </summary>
    public class LoggingLockingList<T> : IEnumerable<T>, IUseLoggingLock
    {
        private static readonly ILogger _log = Serilog.Log.ForContext<LoggingLockingList<T>>();
        private readonly List<T> _list = new List<T>();
        private object _lock = new object();

        public LoggingLockingList() : this(typeof(T).Name) { }

        public LoggingLockingList(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public ILogger Log => _log;

        public Func<object> InitializeLockIfNullCallback() => () => _lock ??= new object();

        private object Lock => InitializeLockIfNullCallback()();

        public int Count
        {
            get { lock (Lock) return _list.Count; }
        }

        public void Add(T item)
        {
            lock (Lock) _list.Add(item);
            _log.Debug("{ListName}: added {Item}", Name, item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            var toAdd = items?.ToList() ?? new List<T>();
            lock (Lock) _list.AddRange(toAdd);
            _log.Debug("{ListName}: added {Count} items", Name, toAdd.Count);
        }

        public bool Remove(T item)
        {
            bool removed;
            lock (Lock) removed = _list.Remove(item);
            _log.Debug("{ListName}: removed {Item}: {Removed}", Name, item, removed);
            return removed;
        }

        public void Clear()
        {
            lock (Lock) _list.Clear();
            _log.Debug("{ListName}: cleared", Name);
        }

        /// <summary>Enumerates a copy taken under the lock, so callers may change the list meanwhile.</summary>
        public IEnumerator<T> GetEnumerator()
        {
            List<T> copy;
            lock (Lock) copy = _list.ToList();
            return copy.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
