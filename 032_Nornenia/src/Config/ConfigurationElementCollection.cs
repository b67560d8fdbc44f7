using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Text;

namespace Nornenia.Config
{
    /// <summary>
    /// Provides a wrapper for the .NET <see cref="System.Configuration.ConfigurationElementCollection"/> class.
    /// </summary>
    [ConfigurationCollection(typeof(ConfigurationElement), CollectionType = ConfigurationElementCollectionType.AddRemoveClearMap)]
    public class ConfigurationElementCollection<T> : ConfigurationElementCollection, IEnumerable<T>
        where T : ConfigurationElementForCollection, new()
	{
        /// <summary>
        /// Elements are added with duplicate checking off, so a later entry with an existing key
        /// does not raise an error here.
        /// </summary>
        public ConfigurationElementCollection(IEnumerable<T> collection)
        {
            foreach (T entry in collection)
                BaseAdd(entry, false);
        }

        public ConfigurationElementCollection()
        {
        }

        /// <summary>
        /// Joins the string forms of the elements into one list.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The builder stays null until the first element, so an empty collection returns an
            // empty string and the separator goes only between items.
            StringBuilder sb = null;
            using (IEnumerator<T> configEnum = GetEnumerator())
            {
                while (configEnum.MoveNext())
                {
                    T configuration = configEnum.Current;

                    if (sb == null)
                        sb = new StringBuilder();
                    else
                        sb.Append(", ");
                    // A null element is written as "(null)" so one missing entry does not break
                    // the whole list.
                    sb.Append(configuration != null ? configuration.ToString() : "(null)");
                }
            }
            if (sb == null)
                return string.Empty;
            return sb.ToString();
        }

        /// <summary>
        /// Like the constructor, this adds without throwing on a duplicate key.
        /// </summary>
        public void AddRange(IEnumerable<T> collection)
        {
            foreach (T entry in collection)
                BaseAdd(entry, false);
        }

        /// <summary>
        /// Creates new instance of the ConfigurationElement.
        /// </summary>
        /// <returns></returns>
        protected override ConfigurationElement CreateNewElement()
        {
            return new T();
        }

        /// <summary>
        /// Extracts the key from the configuration unit.
        /// </summary>
        protected override Object GetElementKey(ConfigurationElement element)
        {
            // The key comes from the element itself, so every element type decides its own
            // identity for lookup and removal.
            return ((T)element).GetElementKey();
        }

        /// <summary>
        /// Gets or sets the element at the given index.
        /// </summary>
        public new T this[int idx]
        {
            get
            {
                return (T)BaseGet(idx);
            }
            set
            {
                // The element at the index, if any, is removed before the new one is added there.
                if (idx >= 0 && idx < Count)
                    BaseRemoveAt(idx);
                BaseAdd(idx, value);
            }
        }

        /// <summary>
        /// Gets the element for the given key.
        /// </summary>
        public new T this[object key]
        {
            get
            {
                return (T)BaseGet(key);
            }
        }

        /// <summary>
        /// Adds the specified object to collection.
        /// </summary>
        public void Add(T obj)
        {
            BaseAdd(obj);
        }

        /// <summary>
        /// Remove an element from the collection.
        /// </summary>
        public new bool Remove(object key)
        {
            // Removal goes through the local key search, so keys are matched by CompareTo instead
            // of the base collection's own key lookup.
            int idx = IndexOf(key);
            if (idx >= 0)
            {
                BaseRemoveAt(idx);
                return true;
            }
            return false;
        }
		
		int IndexOf(object obj)
		{
            // Keys that are not IComparable, including null, fall back to reference equality, so
            // two equal but distinct key objects do not match.
            IComparable cKey = obj as IComparable;
            if (obj == null || cKey == null)
            {
                for (int i = 0; i < Count; i++)
                {
                    if (this[i].GetElementKey() == obj)
                        return i;
                }
            }
            else
                for (int i = 0; i < Count; i++)
                {
                    // CompareTo is called on the searched key, so a stored key of another type may
                    // throw instead of returning no match.
                    if (cKey.CompareTo(this[i].GetElementKey()) == 0)
                        return i;
                }
            return -1;
		}

        /// <summary>
        /// Returns false and the default value when no key matches, rather than throwing.
        /// </summary>
        public bool TryGetValue(object key, out T value)
        {
            int idx = IndexOf(key);
            if (idx >= 0)
            {
                value = this[idx];
                return true;
            }
            value = default(T);
            return false;
        }

        public new System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // Enumeration reads by index against the live Count, so changing the collection while
            // enumerating can skip or repeat elements.
            for (int i = 0; i < Count; ++i)
                yield return this[i];
        }
	}
}
