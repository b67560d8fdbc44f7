using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Nornenia.Utils
{
    /// <summary>
    /// A dictionary that uses Name as key.
    /// 
    /// Sometimes there is a need for hybrid between a dictionary and a list. E.g. ControlCollections in asp.net - or MauiCollections.
    /// So wy not make a list that implements Dictionary interface to make its keys be accessible and editable - without a new collection.
    /// Also, sometimes a dictionary can't be changed - while NameCollection has a ReadOnly property.
    /// </summary>
    [Serializable()]
    public class NameCollection<Tval> : IDictionary<string, Tval>
    {

        #region data

        /// <summary>
        /// Keys are stored in one list.
        /// </summary>
        private List<string> keys;
        /// <summary>
        /// Values are stored in another list.
        /// </summary>
        private List<Tval> vals;
        /// <summary>
        /// As long as read ony is false it is possiobel to change the collection.
        /// If you do so what has been read or enumed earlier will no lonher be valid.
        /// </summary>
        private bool readOnly;
        #endregion
        #region constructors

        /// <summary>
        /// Default initial constructor - creats an empty NameCollection.
        /// </summary>
        public NameCollection()
        {
            keys = new List<string>();
            vals = new List<Tval>();
        }

        /// <summary>
        /// This constructor makes sure the initial length of the lists are adequate.
        /// </summary>
        public NameCollection(int capacity)
        {
            keys = new List<string>(capacity);
            vals = new List<Tval>(capacity);
        }

        /// <summary>
        /// This constructor initialized a NameCollection and insert <paramref name="Keys"/> as keys and default(<typeparamref name="Tval"/>) as values.
        /// </summary>
        public NameCollection(string[] Keys)
        {
            keys = new List<string>(Keys.Length);
            vals = new List<Tval>(Keys.Length);
            for (int i = 0; i < Keys.Length; ++i)
            {
                this.keys.Add(Keys[i]);
                this.vals.Add(default(Tval));
            }
        }
        /// <summary>
        /// This constructor is used internally by AsReadOnly.
        /// </summary>
        private NameCollection(List<string> newKey, List<Tval> newVal, bool newReadOnly)
        {
            this.keys = newKey;
            this.vals = newVal;
            // The lists are used as they are, not copied; AsReadOnly passes in fresh copies, so
            // the original collection can still change freely.
            this.readOnly = newReadOnly;
        }
        #endregion

        #region new stuff

        /// <summary>
        /// Makes a copy with same keys but with all values set to default(<typeparamref name="TOther"/>).
        /// </summary>
        public NameCollection<TOther> CreateSimilar<TOther>()
        {
            // The capacity constructor leaves the lists empty, so the keys are added here one by
            // one, keeping the original order.
            var newCollection = new NameCollection<TOther>(this.Count);
            for (int i = 0; i < this.Count; ++i)
            {
                newCollection.keys.Add(this.keys[i]);
                newCollection.vals.Add(default(TOther));
            }
            return newCollection;
        }
        /// <summary>
        /// Makes a copy with same keys and values - but the new collection can't be changed.
        /// </summary>
        /// <returns>Returns the new ReadOnly collection, this collection is unchanged.</returns>
        public NameCollection<Tval> AsReadOnly()
        {
            var newKey = new List<string>(this.keys);
            var newVal = new List<Tval>(this.vals);
            return new NameCollection<Tval>(newKey, newVal, true);
        }
        /// <summary>
        /// Makes a copy of this collection, and make the new read only.
        /// </summary>
        /// <returns>The new read only collection.</returns>
        public NameCollection<Tval> CopyReadOnly()
        {
            return this.AsReadOnly();
        }

        /// <summary>
        /// Get a key by index.
        /// </summary>
        public string Key(int idx)
        {
            return this.keys[idx];
        }
        /// <summary>
        /// Get a value by index.
        /// </summary>
        public Tval Value(int idx)
        {
            return this.vals[idx];
        }

        public void Set(int idx, Tval value)
        {
            this.CheckWrite();
            // Replaces only the value; the key at that position stays the same.
            this.vals[idx] = value;
        }

        private void CheckWrite()
        {
            if (this.readOnly) { throw new NameCollectionExceptionsReadOnly(this); }
        }

        /// <summary>
        /// This is a quick implementation of FindIndex - if list became large consider another approach.
        /// </summary>
        private int FindIndex(string key)
        {
            for (int i = 0; i < this.keys.Count; ++i)
            {
                // Keys are compared with string ==, which is ordinal and case-sensitive; a null
                // key matches a stored null key.
                if (this.keys[i] == key) { return i; }
            }
            return -1;
        }
        private int GetIndex(string key)
        {
            for (int i = 0; i < this.keys.Count; ++i)
            {
                if (this.keys[i] == key) { return i; }
            }
            // Unlike TryGetValue, reading an unknown key through the indexer throws.
            throw new NorneniaKeyNotFoundException(LangString.CreateOwnRes("NorneniaKeyNotFoundException", key));
        }
        #endregion
        #region IDictionary<string, Tval> Members

        /// <summary>
        /// Used by the IDictionary interface to insert a new key and value.
        /// Throws exception if NameCollection is read only.
        /// Throws exception is key already exist.
        /// (Same as List.Add - unlike insert, that overwrite existing values.)
        /// </summary>
        public void Add(string addKey, Tval addValue)
        {
            this.CheckWrite();
            // Rejecting duplicates keeps the rule that each key appears once, so the first match
            // in a scan is the only match.
            if (this.ContainsKey(addKey)) { throw new NorneniaArgumentException("NameCollection", LangString.CreateOwnRes("NorneniaArgumentException1", addKey)); }
            this.keys.Add(addKey);
            this.vals.Add(addValue);
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool ContainsKey(string key)
        {
            return this.FindIndex(key) > -1;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public ICollection<string> Keys
        {
            // This is the live internal list, not a copy; changes made through it bypass the
            // read-only check and can break the key/value pairing.
            get { return (ICollection<string>)this.keys; }
        }

        /// <summary>
        /// Removes the value with the specified key from the IDictionary object.
        /// </summary>
        /// <param name="key">The key of the element to remove.</param>
        /// <returns>true if the element is successfully removed; otherwise, false.
        /// This method also returns false if key was not found in the original IDictionary object.</returns>
        public bool Remove(string key)
        {
            this.CheckWrite();
            int idx = this.FindIndex(key);
            if (idx > -1)
            {
                // Both lists are removed at the same index to keep the pairs aligned.
                this.vals.RemoveAt(idx);
                this.keys.RemoveAt(idx);
                return true;
            }
            return false;
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool TryGetValue(string key, out Tval value)
        {
            int idx = this.FindIndex(key);
            if (idx > -1)
            {
                value = this.vals[idx];
                return true;
            }
            value = default(Tval);
            return false;
        }

        /// <summary>
        /// <inheritdoc/>
        /// Values are returned in the same order as Keys.
        /// </summary>
        public ICollection<Tval> Values
        {
            // Also the live internal list, so changes made through it bypass the read-only check
            // as well.
            get { return this.vals; }
        }
        #endregion
        #region IDictionary<string,Tval> Members

        /// <summary>
        /// <inheritdoc/>
        /// Gets or sets the value by index.
        /// </summary>
        public Tval this[int idx]
        {
            get
            {
                return this.vals[idx];
            }
            set
            {
                this.CheckWrite();
                this.vals[idx] = value;
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// Gets or sets the value by key.
        /// </summary>
        public Tval this[string key]
        {
            get
            {
                int idx = this.GetIndex(key);
                Tval val = this.vals[idx];
                return val;
            }
            set
            {
                this.CheckWrite();
                int idx = this.FindIndex(key);
                if (idx > -1)
                {
                    this.vals[idx] = value;
                    return;
                }
                // An unknown key is appended at the end, which makes the setter an
                // insert-or-update.
                this.Add(key, value);
            }
        }

        #endregion
        #region ICollection<KeyValuePair<string,Tval>> Members

        public void Add(KeyValuePair<string, Tval> item)
        {
            this.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            this.CheckWrite();
            this.vals.Clear();
            this.keys.Clear();
        }

        public bool Contains(KeyValuePair<string, Tval> item)
        {
            for (int i = 0; i < this.keys.Count; ++i)
            {
                // Values are compared with the default equality comparer, so a stored null is handled.
                if (this.keys[i] == item.Key && EqualityComparer<Tval>.Default.Equals(this.vals[i], item.Value))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(KeyValuePair<string, Tval>[] array, int arrayIndex)
        {
            foreach (KeyValuePair<string, Tval> val in this)
            {
                array[arrayIndex] = val;
                arrayIndex++;
            }
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public int Count
        {
            // Count is taken from the keys alone and is correct only while both lists keep the
            // same length.
            get { return this.keys.Count; } // one way or the other we just have to trust that keys and vals have same length.
        }

        /// <summary>
        /// <inheritdoc/>
        /// </summary>
        public bool IsReadOnly
        {
            get { return this.readOnly; }
        }

        public bool Remove(KeyValuePair<string, Tval> item)
        {
            this.CheckWrite();
            for (int i = 0; i < this.keys.Count; ++i)
            {
                if (this.keys[i] == item.Key && EqualityComparer<Tval>.Default.Equals(this.vals[i], item.Value))
                {
                    this.vals.RemoveAt(i);
                    this.keys.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region IEnumerable<KeyValuePair<string,Tval>> Members

        public IEnumerator<KeyValuePair<string, Tval>> GetEnumerator()
        {
            return new EnumKeyValue(this);
        }

        #endregion
        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Only the generic enumerator is supported; non-generic foreach, or APIs that
            // enumerate without generics, will throw.
            throw new NotSupportedException();
        }

        #endregion

        private class NameCollectionExceptionsReadOnly : NorneniaException
        { 
            public NameCollectionExceptionsReadOnly(SerializationInfo info, StreamingContext context)
                : base(info, context)
            {
            }

            public NameCollectionExceptionsReadOnly(object thrower)
                : base(thrower)
            {
            }

            protected override string ResourcePath()
            {
                return "Nornenia.Utils.Errors";
            }
        }
       
        /// <summary>
        /// Count is captured when the enumerator is created; removing items during enumeration
        /// makes Current go out of range, and changes are not detected.
        /// </summary>
        internal class EnumKeyValue : IEnumerator<KeyValuePair<string, Tval>>
        {
            private NameCollection<Tval> data;
            private int curr;
            private int max;

            public EnumKeyValue(NameCollection<Tval> data)
            {
                this.data = data;
                this.curr = -1;
                this.max = data.Count;
            }
            #region IEnumerator<KeyValuePair<string,Tval>> Members
            public KeyValuePair<string, Tval> Current
            {
                get { return new KeyValuePair<string, Tval>(this.data.Key(this.curr), this.data.Value(this.curr)); }
            }

            public void Dispose()
            {
                if (null != (object)this.data)
                {
                    this.data = null;
                    GC.SuppressFinalize(this);
                }
            }
            #endregion
         
            #region IEnumerator Members
            object System.Collections.IEnumerator.Current
            {
                get { return new KeyValuePair<string, Tval>(this.data.Key(this.curr), this.data.Value(this.curr)); }
            }

            public bool MoveNext()
            {
                this.curr++;
                // Iterates over indexes 0 to max - 1 in insertion order.
                return this.curr < this.max;
            }

            public void Reset()
            {
                this.curr = -1;
            }
            #endregion
        }
    }
}
