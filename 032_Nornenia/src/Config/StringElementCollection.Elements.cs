/*
 * Lets a configuration collection of value elements be used as a list of strings: each string is
 * wrapped in a StringElement whose value is also its key, and the list members map onto the Base
 * methods of ConfigurationElementCollection, so lookups, Contains and Remove work by value.
 */
using System.Collections.Generic;
using System.Configuration;
using System.Linq;

namespace Nornenia.Config
{
    public partial class StringElementCollection
    {
        /// <summary>One &lt;add value="..."/&gt; entry.</summary>
        public class StringElement : ConfigurationElement
        {
            public StringElement()
            {
            }

            public StringElement(string value)
            {
                Value = value;
            }

            /// <summary>
            /// Because the value is the key, GetElementKey returns it, and two elements with the
            /// same text count as the same entry.
            /// </summary>
            [ConfigurationProperty("value", IsKey = true, IsRequired = true)]
            public string Value
            {
                get => (string)this["value"];
                set => this["value"] = value;
            }
        }

        protected override ConfigurationElement CreateNewElement() => new StringElement();

        protected override object GetElementKey(ConfigurationElement element) => ((StringElement)element).Value;

        public StringElement this[int index] => (StringElement)BaseGet(index);

        string IList<string>.this[int index]
        {
            get => this[index].Value;
            set
            {
                // The old element must be removed before the new one is added at the same index,
                // or the new element would land beside it.
                BaseRemoveAt(index);
                BaseAdd(index, new StringElement(value));
            }
        }

        public new IEnumerator<string> GetEnumerator() => new StringElementCollectionEnumerator(this);

        public int IndexOf(string item) => BaseIndexOf(BaseGet(item));

        public void Insert(int index, string item) => BaseAdd(index, new StringElement(item));

        public void RemoveAt(int index) => BaseRemoveAt(index);

        /// <summary>
        /// throwIfExists is false, so adding a value that is already present does not throw.
        /// </summary>
        public void Add(string item) => BaseAdd(new StringElement(item), false);

        public void Clear() => BaseClear();

        public bool Contains(string item) => BaseGet(item) != null;

        public void CopyTo(string[] array, int arrayIndex)
        {
            // The cast picks the string enumerator rather than the element one; the array must
            // have room from arrayIndex onward.
            foreach (string s in (IEnumerable<string>)this)
                array[arrayIndex++] = s;
        }

        public bool Remove(string item)
        {
            // Checks first because BaseRemove does not report whether anything was removed.
            if (!Contains(item))
                return false;
            BaseRemove(item);
            return true;
        }

        bool ICollection<string>.IsReadOnly => IsReadOnly();
    }
}
