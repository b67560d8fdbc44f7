/*
 * An IList that moves removed items into a separate Deleted list instead of dropping them, and
 * sets the public Changed flag on most mutations. The items, the removed items and the flag are
 * all data members, so they are serialized together. RemoveAt, Remove and Clear record the items
 * they remove. RemovePhysicalAt drops an item without recording it. Callers read Deleted and call
 * ClearRemoved once they have handled it. Nothing in the class resets Changed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace Nornenia.Utils
{
    [Serializable]
    [DataContract(Namespace = "http://vendor.example/Nornenia.Archive")]
    public class ListWithDelete<Tval> : IList<Tval>
    {
        [DataMember(Order = 1)]
        private List<Tval> data;
        /// <summary>
        /// This list is created lazily. It stays null until the first logical removal or the first
        /// read of Deleted, and ClearRemoved sets it back to null, so every user checks it for null
        /// first.
        /// </summary>
        [DataMember(Order = 2)]
        private List<Tval> removed;

        [DataMember(Order = 3)]
        public bool Changed;

        public ListWithDelete()
            : base()
        {
            this.data = new List<Tval>();
        }
        public ListWithDelete(int expectedCount)
            : base()
        {
            this.data = new List<Tval>(expectedCount);
        }
        public ListWithDelete(IEnumerable<Tval> collection)
            : base()
        {
            this.data = new List<Tval>(collection);
        }

        public override string ToString()
        {
            string dataCount = this.data == null ? @"!!! null !!!" : this.data.Count.ToString();
            string remavedCount = this.removed == null ? @"!!! null !!!" : this.removed.Count.ToString();

            return String.Format(@"Данные: {0},   Удаленные : {1}", dataCount, remavedCount);
        }



        /// <summary>
        /// An index out of range throws at data[idx], before the item is moved. Removed items are
        /// appended, so Deleted keeps them in removal order. Example: with data [a,b,c],
        /// RemoveAt(1) leaves data [a,c], Deleted [b], and Changed true.
        /// </summary>
        private void RemoveLogical(int idx)
        {
            if (removed == null)
            {
                removed = new List<Tval>();
            }

            Tval item = this.data[idx];

            this.data.RemoveAt(idx);
            removed.Add(item);

            Changed = true;
        }

        /// <summary>
        /// Коллекция, которая содержит элементы, помеченные на удаление через RemoveAt
        /// </summary>
        public IList<Tval> Deleted
        {
            get
            {
                if (removed == null)
                {
                    removed = new List<Tval>();
                }
                return removed;
            }
        }

        /// <summary>
        /// Очистить список помеченных на логическое удаление данных
        /// </summary>
        public void ClearRemoved()
        {
            removed = null;
        }


        #region IList Members

        public int IndexOf(Tval item)
        {
            return this.data.IndexOf(item);
        }

        public void Insert(int index, Tval item)
        {
            this.data.Insert(index, item);
            Changed = true;
        }


        public void RemoveAt(int index)
        {
            RemoveLogical(index);
        }


        /// <summary>
        /// Simple remove method
        /// </summary>
        public void RemovePhysicalAt(int index, bool setChanged)
        {
            // Unlike RemoveAt, this does not add the item to Deleted. Passing false for setChanged
            // also leaves Changed as it was.
            this.data.RemoveAt(index);
            if (setChanged)
            {
                Changed = true;
            }
        }


        public Tval this[int index]
        {
            get
            {
                return this.data[index];
            }
            set
            {
                // Changed is set before the assignment, so an index out of range still leaves
                // Changed true.
                Changed = true;
                this.data[index] = value;
            }
        }

        #endregion

        #region ICollection Members

        public void Add(Tval item)
        {
            this.data.Add(item);
            Changed = true;
        }

        public void Clear()
        {
            if (removed == null)
            {
                removed = new List<Tval>();
            }
            // All current items are appended after any earlier removed ones. Changed becomes true
            // even when the list was already empty.
            removed.AddRange(this.data);
            this.data.Clear();

            Changed = true;
        }

        public bool Contains(Tval item)
        {
            return this.data.Contains(item);
        }

        public void CopyTo(Tval[] array, int arrayIndex)
        {
            this.data.CopyTo(array, arrayIndex);
        }

        public int Count
        {
            get { return this.data.Count; }
        }

        public bool IsReadOnly
        {
            get { return ((IList<Tval>)data).IsReadOnly; }
        }

        public bool Remove(Tval item)
        {
            // IndexOf uses default equality and finds only the first match, so with duplicates one
            // call removes a single copy.
            int idx = this.data.IndexOf(item);
            if (idx >= 0)
            {
                RemoveLogical(idx);
                return true;
            }
            return false;
        }

        #endregion

        #region IEnumerable Members

        /// <summary>
        /// A foreach over a variable of type ListWithDelete binds to this public non-generic
        /// method, so it yields object unless the loop variable is typed. The generic enumerator is
        /// the explicit implementation below.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return this.data.GetEnumerator();
        }

        #endregion

        #region IEnumerable<Tval> Members

        IEnumerator<Tval> IEnumerable<Tval>.GetEnumerator()
        {
            return this.data.GetEnumerator();
        }

        #endregion


        /// <summary>
        /// Sorting changes the order of items but does not set Changed.
        /// </summary>
        public void Sort()
        {
            this.data.Sort();
        }

        public void Sort(IComparer<Tval> comparer)
        {
            this.data.Sort(comparer);
        }
    }
}
