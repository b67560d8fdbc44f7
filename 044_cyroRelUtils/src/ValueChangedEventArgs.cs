/*
 * Carries the key and the old and new value collections of one change; as raised by
 * ValueChangedDictionary, neither collection is null.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Utils
{
    public class ValueChangedEventArgs<TKey, TValue> : EventArgs
    {
        public TKey Key { get; }
        public ICollection<TValue> OldValue { get; }
        public ICollection<TValue> NewValue { get; }
        public ValueChangedEventArgs(TKey key, ICollection<TValue> oldValue, ICollection<TValue> newValue)
        {
            Key = key;
            OldValue = oldValue;
            NewValue = newValue;
        }
    }
}
