/*
 * A map of inner dictionaries keyed by a first key, each addressed by a second key. It can be read
 * or set per single value or per whole inner map, can be cleared, and is disposable.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.Utils
{
    /// <summary>
    /// A dictionary addressed by two keys.
    /// </summary>
    public interface IDoubleDictionary<TKey1, TKey2, TValue> : IDisposable
    {
        bool IsDisposed { get; }

        IDictionary<TKey2, TValue> this[TKey1 key1] { get; set; }

        TValue this[TKey1 key1, TKey2 key2] { get; set; }

        void SetMap(TKey1 key1, IDictionary<TKey2, TValue> value = null);

        void SetValue(TKey1 key1, TKey2 key2, TValue value = default(TValue));

        bool? TryGetValue(TKey1 key1, TKey2 key2, out TValue value);

        bool TryGetMap(TKey1 key1, out IDictionary<TKey2, TValue> map);

        void Clear();
    }
}
