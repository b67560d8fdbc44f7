/*
 * Wraps a Dictionary so that data binding sees each change: every add, replace, remove or clear
 * goes through Insert, Remove or Clear, which change TrueDictionary first and then raise
 * PropertyChanged and CollectionChanged. Reads go straight to the inner dictionary. The
 * non-generic IDictionary members cast their arguments and forward to the generic ones, so untyped
 * binding code and typed code raise the same events.
 */
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// A dictionary that reports its changes: PropertyChanged with the key for a changed entry, plus
    /// "Count", "Item[]", "Keys" and "Values" and a CollectionChanged for added/removed entries.
    /// TrueDictionary is the plain dictionary underneath.
    /// </summary>
    [Serializable]
    public class ObservableDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IDictionary, INotifyCollectionChanged, INotifyPropertyChanged
    {
        /// <summary>
        /// These are the property names bindings listen for; "Item[]" is the name WPF uses for
        /// indexer bindings.
        /// </summary>
        private const string CountName = "Count";
        private const string IndexerName = "Item[]";
        private const string KeysName = "Keys";
        private const string ValuesName = "Values";

        /// <summary>
        /// Changes made directly on TrueDictionary raise no events.
        /// </summary>
        public Dictionary<TKey, TValue> TrueDictionary { get; }

        /// <summary>
        /// Handlers are not serialised, so a deserialised instance starts without subscribers.
        /// </summary>
        [field: NonSerialized] public event NotifyCollectionChangedEventHandler CollectionChanged;
        [field: NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        public ObservableDictionary() { TrueDictionary = new Dictionary<TKey, TValue>(); }
        public ObservableDictionary(IEqualityComparer<TKey> comparer) { TrueDictionary = new Dictionary<TKey, TValue>(comparer); }
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary) { TrueDictionary = new Dictionary<TKey, TValue>(dictionary); }
        public ObservableDictionary(IDictionary<TKey, TValue> dictionary, IEqualityComparer<TKey> comparer) { TrueDictionary = new Dictionary<TKey, TValue>(dictionary, comparer); }

        public TValue this[TKey key]
        {
            // A missing key throws KeyNotFoundException, unlike the non-generic indexer, which
            // returns default.
            get => TrueDictionary[key];
            set => Insert(key, value, add: false);
        }

        public ICollection<TKey> Keys => TrueDictionary.Keys;
        public ICollection<TValue> Values => TrueDictionary.Values;
        public int Count => TrueDictionary.Count;
        public bool IsReadOnly => false;

        public void Add(TKey key, TValue value) => Insert(key, value, add: true);
        public void Add(KeyValuePair<TKey, TValue> item) => Insert(item.Key, item.Value, add: true);

        public bool Remove(TKey key)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            // An absent key returns false with no events. A removed entry raises Count, Item[],
            // Keys and Values, then CollectionChanged Remove, then the key's own name.
            if (!TrueDictionary.TryGetValue(key, out var value)) return false;
            TrueDictionary.Remove(key);
            OnCollectionChanged(NotifyCollectionChangedAction.Remove, new KeyValuePair<TKey, TValue>(key, value));
            OnPropertyChanged(key.ToString());
            return true;
        }

        /// <summary>
        /// Removes only when key and value both match under default equality, then raises the same
        /// events as removing by key.
        /// </summary>
        public bool Remove(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)TrueDictionary).Contains(item) && Remove(item.Key);

        public void Clear()
        {
            // Clearing an empty dictionary raises nothing.
            if (TrueDictionary.Count == 0) return;
            TrueDictionary.Clear();
            // One Reset covers all entries; no per-key PropertyChanged is raised for them.
            OnCollectionReset();
        }

        public bool ContainsKey(TKey key) => TrueDictionary.ContainsKey(key);
        public bool TryGetValue(TKey key, out TValue value) => TrueDictionary.TryGetValue(key, out value);
        public bool Contains(KeyValuePair<TKey, TValue> item) => ((ICollection<KeyValuePair<TKey, TValue>>)TrueDictionary).Contains(item);
        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex) => ((ICollection<KeyValuePair<TKey, TValue>>)TrueDictionary).CopyTo(array, arrayIndex);
        /// <summary>
        /// This is the inner dictionary's enumerator, so changing the dictionary while enumerating
        /// throws InvalidOperationException.
        /// </summary>
        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() => TrueDictionary.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => TrueDictionary.GetEnumerator();

        private void Insert(TKey key, TValue value, bool add)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            // Example on an empty dictionary: d["a"] = 1 takes the add path; d["a"] = 1 again
            // raises nothing; d["a"] = 2 replaces the value.
            if (TrueDictionary.TryGetValue(key, out var old))
            {
                // Add with an existing key throws ArgumentException, as Dictionary.Add does.
                if (add) throw new ArgumentException("An item with the same key has already been added.", nameof(key));
                // Equal values are skipped, so bindings are not refreshed by a write that changes
                // nothing.
                if (Equals(old, value)) return;
                TrueDictionary[key] = value;
                // A replace leaves Count and Keys unchanged, so only Item[], Values and the key's
                // name are raised after the Replace event.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace,
                    new KeyValuePair<TKey, TValue>(key, value), new KeyValuePair<TKey, TValue>(key, old)));
                OnPropertyChanged(IndexerName);
                OnPropertyChanged(ValuesName);
                OnPropertyChanged(key.ToString());
            }
            else
            {
                TrueDictionary[key] = value;
                OnCollectionChanged(NotifyCollectionChangedAction.Add, new KeyValuePair<TKey, TValue>(key, value));
                OnPropertyChanged(key.ToString());
            }
        }

        /// <summary>
        /// The four aggregate names are raised first and the collection event last.
        /// </summary>
        private void OnCollectionChanged(NotifyCollectionChangedAction action, KeyValuePair<TKey, TValue> item)
        {
            OnPropertyChanged(CountName);
            OnPropertyChanged(IndexerName);
            OnPropertyChanged(KeysName);
            OnPropertyChanged(ValuesName);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action, item));
        }

        private void OnCollectionReset()
        {
            OnPropertyChanged(CountName);
            OnPropertyChanged(IndexerName);
            OnPropertyChanged(KeysName);
            OnPropertyChanged(ValuesName);
            CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }

        /// <summary>
        /// Virtual so that a subclass can intercept each notification; per-key names come from
        /// key.ToString().
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        // non-generic IDictionary (bindings and dynamic form code use it)
        object IDictionary.this[object key] { get => TrueDictionary.TryGetValue((TKey)key, out var v) ? v : default; set => this[(TKey)key] = (TValue)value; }
        ICollection IDictionary.Keys => TrueDictionary.Keys;
        ICollection IDictionary.Values => TrueDictionary.Values;
        bool IDictionary.IsFixedSize => false;
        bool ICollection.IsSynchronized => false;
        /// <summary>
        /// Returns the inner dictionary's SyncRoot; the class itself takes no lock.
        /// </summary>
        object ICollection.SyncRoot => ((ICollection)TrueDictionary).SyncRoot;
        /// <summary>
        /// A key or value of the wrong type throws InvalidCastException.
        /// </summary>
        void IDictionary.Add(object key, object value) => Add((TKey)key, (TValue)value);
        /// <summary>
        /// A wrong-typed or null key gives false instead of throwing.
        /// </summary>
        bool IDictionary.Contains(object key) => key is TKey k && ContainsKey(k);
        IDictionaryEnumerator IDictionary.GetEnumerator() => ((IDictionary)TrueDictionary).GetEnumerator();
        void IDictionary.Remove(object key) { if (key is TKey k) Remove(k); }
        void ICollection.CopyTo(Array array, int index) => ((ICollection)TrueDictionary).CopyTo(array, index);
    }
}
