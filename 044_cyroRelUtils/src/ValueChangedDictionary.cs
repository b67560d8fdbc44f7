/*
 * Maps each key to a collection of values, treats a missing key and an empty collection alike, and
 * raises ValueChanged only when a set changes the sequence of values for a key.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Utils
{
    public class ValueChangedDictionary<TKey, TValue>
    {
        private readonly ICollection<TValue> _empty = new TValue[] { };

        private readonly Dictionary<TKey, ICollection<TValue>> _map = new Dictionary<TKey, ICollection<TValue>>();
        private readonly IEqualityComparer<TValue> _comparer = null;
        public ValueChangedDictionary(IEqualityComparer<TValue> comparer = null)
        {
            _comparer = comparer;
        }
        public event EventHandler<ValueChangedEventArgs<TKey, TValue>> ValueChanged;
        public ICollection<TValue> this[TKey key]
        {
            get
            {
                // Null and default keys read as absent and return the shared empty array.
                if (key == null)
                    return _empty;
                if (Object.Equals(key, default(TKey)))
                    return _empty;
                ICollection<TValue> value;
                if (_map.TryGetValue(key, out value))
                    return value;
                return _empty;
            }
            set
            {
                if (key == null)
                    return;
                value = value ?? _empty;
                var oldValue = this[key] ?? _empty;
                // Compares element by element in order, with the given comparer or the default
                // one, so the same values in a different order count as a change.
                if (_comparer == null ? oldValue.SequenceEqual(value) : oldValue.SequenceEqual(value, _comparer))
                    return; // not changed

                // An empty collection removes the key, which keeps Count equal to the number of
                // keys that have values; otherwise the given collection itself is stored, not a
                // copy.
                if (value.Count == 0) // remove this key
                    _map.Remove(key);
                else
                    _map[key] = value;

                ValueChanged?.Invoke(this, new ValueChangedEventArgs<TKey, TValue>(key, oldValue, value));
            }
        }
        public int Count => _map.Count;

        public IEnumerable<TKey> Keys => _map.Keys;
    }
}
