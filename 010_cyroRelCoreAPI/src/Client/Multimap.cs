/*
 * Wraps a Dictionary whose values are lists so that one key can hold many values, and every member
 * forwards to that inner dictionary. New keys go through TryAdd, which turns the dictionary's
 * duplicate-key ArgumentException into false; the public Add overloads then turn that false into
 * InvalidOperationException. The single-value and list Add overloads append to an existing key's
 * list instead of failing. The KeyValuePair and Multimap overloads do not merge, so they throw on
 * any key already present.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace cyroRel.Core.API.Client
{
    /// <summary>
    /// A dictionary in which one key has many associated values.
    /// </summary>
    /// <typeparam name="TKey">The type of the key</typeparam>
    /// <typeparam name="TValue">The type of the value associated with the key.</typeparam>
    public class Multimap<TKey, TValue> : IDictionary<TKey, IList<TValue>>
    {
        private readonly Dictionary<TKey, IList<TValue>> _dictionary;

        public Multimap()
        {
            _dictionary = new Dictionary<TKey, IList<TValue>>();
        }

        /// <summary>
        /// The comparer decides key equality; for example, StringComparer.OrdinalIgnoreCase would
        /// make "Accept" and "accept" share one list.
        /// </summary>
        public Multimap(IEqualityComparer<TKey> comparer)
        {
            _dictionary = new Dictionary<TKey, IList<TValue>>(comparer);
        }

        public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator() => _dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _dictionary.GetEnumerator();

        public void Add(KeyValuePair<TKey, IList<TValue>> item)
        {
            if (!TryAdd(item.Key, item.Value))
                throw new InvalidOperationException("Could not add values to Multimap.");
        }

        /// <summary>
        /// Add all items of the other multimap to this one.
        /// </summary>
        public void Add(Multimap<TKey, TValue> multimap)
        {
            // Entries are added one at a time, so if a later key collides, the earlier keys stay
            // added when the exception is thrown. The incoming lists are stored by reference, not
            // copied.
            foreach (var item in multimap)
            {
                if (!TryAdd(item.Key, item.Value))
                    throw new InvalidOperationException("Could not add values to Multimap.");
            }
        }

        public void Clear() => _dictionary.Clear();

        public bool Contains(KeyValuePair<TKey, IList<TValue>> item) => ((ICollection<KeyValuePair<TKey, IList<TValue>>>)_dictionary).Contains(item);

        public void CopyTo(KeyValuePair<TKey, IList<TValue>>[] array, int arrayIndex) =>
            ((ICollection<KeyValuePair<TKey, IList<TValue>>>)_dictionary).CopyTo(array, arrayIndex);

        public bool Remove(KeyValuePair<TKey, IList<TValue>> item) => ((ICollection<KeyValuePair<TKey, IList<TValue>>>)_dictionary).Remove(item);

        public int Count => _dictionary.Count;

        public bool IsReadOnly => false;

        public void Add(TKey key, IList<TValue> value)
        {
            // A null or empty list is ignored, so this overload never creates a key with no
            // values.
            if (value != null && value.Count > 0)
            {
                if (_dictionary.TryGetValue(key, out var list))
                {
                    foreach (var k in value) list.Add(k);
                }
                else
                {
                    // A new key gets a copy of the incoming list, so later changes to the caller's
                    // list don't reach the map. For example, adding [a,b] and then [c] under one
                    // key leaves [a,b,c].
                    list = new List<TValue>(value);
                    if (!TryAdd(key, list))
                        throw new InvalidOperationException("Could not add values to Multimap.");
                }
            }
        }

        public bool ContainsKey(TKey key) => _dictionary.ContainsKey(key);

        public bool Remove(TKey key) => TryRemove(key, out var _);

        public bool TryGetValue(TKey key, out IList<TValue> value) => _dictionary.TryGetValue(key, out value);

        /// <summary>
        /// The values of the key; null when the key is absent (callers read optional response headers this way).
        /// </summary>
        public IList<TValue> this[TKey key]
        {
            get => _dictionary.TryGetValue(key, out var values) ? values : null;
            // The setter replaces or creates the key's list directly and, unlike Add, accepts null
            // or empty lists.
            set => _dictionary[key] = value;
        }

        public ICollection<TKey> Keys => _dictionary.Keys;

        public ICollection<IList<TValue>> Values => _dictionary.Values;

        public void CopyTo(Array array, int index) => ((ICollection)_dictionary).CopyTo(array, index);

        /// <summary>
        /// Add one value under the key; the key's list is created when it is new.
        /// </summary>
        public void Add(TKey key, TValue value)
        {
            // Null values are dropped silently rather than stored.
            if (value != null)
            {
                if (_dictionary.TryGetValue(key, out var list))
                {
                    list.Add(value);
                }
                else
                {
                    list = new List<TValue> { value };
                    if (!TryAdd(key, list))
                        throw new InvalidOperationException("Could not add value to Multimap.");
                }
            }
        }

        private bool TryRemove(TKey key, out IList<TValue> value)
        {
            // The value is looked up first because Dictionary.Remove(key) does not return it;
            // Remove(TKey) discards it anyway.
            _dictionary.TryGetValue(key, out value);
            return _dictionary.Remove(key);
        }

        private bool TryAdd(TKey key, IList<TValue> value)
        {
            try
            {
                _dictionary.Add(key, value);
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }
    }
}
