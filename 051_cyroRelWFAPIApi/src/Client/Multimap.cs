/*
 * Keeps several values per key on top of an inner Dictionary whose values are lists. The Add
 * overloads merge: a value or list for a key already present is appended to that key's stored
 * list, and a new key gets a fresh list. The indexer setter and the IDictionary members pass
 * straight through to the inner dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// A dictionary that holds several values per key (query parameters, headers).
    /// </summary>
    public class Multimap<TKey, TValue> : IDictionary<TKey, IList<TValue>>
    {
        private readonly Dictionary<TKey, IList<TValue>> _dictionary;

        public Multimap()
        {
            _dictionary = new Dictionary<TKey, IList<TValue>>();
        }

        /// <summary>
        /// RequestOptions builds its header map with StringComparer.OrdinalIgnoreCase here, so
        /// "Accept" and "accept" share one list.
        /// </summary>
        public Multimap(IEqualityComparer<TKey> comparer)
        {
            _dictionary = new Dictionary<TKey, IList<TValue>>(comparer);
        }

        /// <summary>Adds one value under the key, after the values already held.</summary>
        public void Add(TKey key, TValue value)
        {
            // A null value is dropped without error, so this overload never puts a null into a
            // list.
            if (value == null) return;
            if (_dictionary.TryGetValue(key, out var list))
                list.Add(value);
            else
                _dictionary.Add(key, new List<TValue> { value });
        }

        /// <summary>Adds the values under the key, after the values already held.</summary>
        public void Add(TKey key, IList<TValue> value)
        {
            // A null or empty list is ignored, so Add never creates a key with no values, though
            // the indexer setter still can.
            if (value == null || value.Count == 0) return;
            if (_dictionary.TryGetValue(key, out var list))
            {
                foreach (var item in value) list.Add(item);
            }
            else
            {
                // A new key gets a copy, so later changes to the caller's list do not show here.
                // Example: Add("a", "1") then Add("a", new[] { "2", "3" }) leaves "a" holding 1,
                // 2, 3.
                _dictionary.Add(key, new List<TValue>(value));
            }
        }

        /// <summary>Adds every key and value of another multimap.</summary>
        public void Add(Multimap<TKey, TValue> multimap)
        {
            foreach (var item in multimap) Add(item.Key, item.Value);
        }

        /// <summary>
        /// Unlike Dictionary.Add, a key already present is merged instead of throwing.
        /// </summary>
        public void Add(KeyValuePair<TKey, IList<TValue>> item) => Add(item.Key, item.Value);

        public IList<TValue> this[TKey key]
        {
            // Throws KeyNotFoundException for a missing key, as Dictionary does; TryGetValue
            // probes without throwing.
            get => _dictionary[key];
            set => _dictionary[key] = value;
        }

        public ICollection<TKey> Keys => _dictionary.Keys;

        public ICollection<IList<TValue>> Values => _dictionary.Values;

        /// <summary>
        /// Counts keys, not the values under them.
        /// </summary>
        public int Count => _dictionary.Count;

        public bool IsReadOnly => false;

        public void Clear() => _dictionary.Clear();

        /// <summary>
        /// The list is compared with Equals, which for List&lt;T&gt; is reference equality, so only
        /// the stored list instance matches.
        /// </summary>
        public bool Contains(KeyValuePair<TKey, IList<TValue>> item) => ((ICollection<KeyValuePair<TKey, IList<TValue>>>)_dictionary).Contains(item);

        public bool ContainsKey(TKey key) => _dictionary.ContainsKey(key);

        public void CopyTo(KeyValuePair<TKey, IList<TValue>>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, IList<TValue>>>)_dictionary).CopyTo(array, arrayIndex);

        public bool Remove(TKey key) => _dictionary.Remove(key);

        public bool Remove(KeyValuePair<TKey, IList<TValue>> item) => ((ICollection<KeyValuePair<TKey, IList<TValue>>>)_dictionary).Remove(item);

        public bool TryGetValue(TKey key, out IList<TValue> value) => _dictionary.TryGetValue(key, out value);

        public IEnumerator<KeyValuePair<TKey, IList<TValue>>> GetEnumerator() => _dictionary.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _dictionary.GetEnumerator();
    }
}
