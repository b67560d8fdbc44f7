/*
 * Holds one grid row as a dictionary whose keys ignore case, and exposes it both as dynamic
 * members for bindings and code and as IDictionary for callers that index or enumerate it. Dynamic
 * sets, the indexer, Add, Remove and Clear are the write paths. Each of them raises
 * PropertyChanged when it actually changes the content, so a bound grid cell refreshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace cyroRel.Plugins.Helpers
{
    /// <summary>
    /// A grid row of the extra-attributes forms: a dynamic object whose members are dictionary entries with
    /// case-insensitive names ({Url} finds "url"), raising PropertyChanged when an entry changes (grid bindings).
    /// </summary>
    [Serializable]
    public class CaseInsensitiveExpando : DynamicObject, IDictionary<string, object>, INotifyPropertyChanged
    {
        /// <summary>
        /// With OrdinalIgnoreCase, writing "URL" after "url" updates the same entry, and the key
        /// keeps the spelling it was first added with; Keys and GetDynamicMemberNames report that
        /// spelling.
        /// </summary>
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The event's backing field is NonSerialized so that serializing a row does not also try
        /// to serialize its subscribers.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

        public override IEnumerable<string> GetDynamicMemberNames() => _values.Keys;

        /// <summary>
        /// A missing name returns false, so dynamic access to it fails in the binder rather than
        /// yielding null; the indexer getter throws KeyNotFoundException instead.
        /// </summary>
        public override bool TryGetMember(GetMemberBinder binder, out object result) => _values.TryGetValue(binder.Name, out result);

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Dynamic sets go through the indexer so that they notify like any other write.
            this[binder.Name] = value;
            return true;
        }

        public object this[string key]
        {
            get => _values[key];
            set
            {
                // A new key always notifies, even when its value is null, while an existing key
                // notifies only if object.Equals says the value differs. For example, setting a
                // boxed 5 over a boxed 5 raises nothing.
                _values.TryGetValue(key, out var old);
                bool existed = _values.ContainsKey(key);
                _values[key] = value;
                if (!existed || !Equals(old, value)) OnPropertyChanged(key);
            }
        }

        public ICollection<string> Keys => _values.Keys;
        public ICollection<object> Values => _values.Values;
        public int Count => _values.Count;
        public bool IsReadOnly => false;

        public void Add(string key, object value)
        {
            _values.Add(key, value);
            OnPropertyChanged(key);
        }

        public void Add(KeyValuePair<string, object> item) => Add(item.Key, item.Value);

        public bool Remove(string key)
        {
            if (!_values.Remove(key)) return false;
            OnPropertyChanged(key);
            return true;
        }

        /// <summary>
        /// Removes the entry only when both the key and the value match the stored pair.
        /// </summary>
        public bool Remove(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_values).Contains(item) && Remove(item.Key);

        public void Clear()
        {
            _values.Clear();
            // The empty property name tells listeners that every property may have changed.
            OnPropertyChanged(string.Empty);
        }

        public bool ContainsKey(string key) => _values.ContainsKey(key);
        public bool Contains(KeyValuePair<string, object> item) => ((ICollection<KeyValuePair<string, object>>)_values).Contains(item);
        public bool TryGetValue(string key, out object value) => _values.TryGetValue(key, out value);
        public void CopyTo(KeyValuePair<string, object>[] array, int arrayIndex) => ((ICollection<KeyValuePair<string, object>>)_values).CopyTo(array, arrayIndex);
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => _values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => _values.GetEnumerator();
    }
}
