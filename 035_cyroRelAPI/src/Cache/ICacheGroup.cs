/*
 * A disposable group of cached values by key; Get pairs a found flag with the value.
 */
using System;

namespace cyroRel.API.Cache {
    public interface ICacheGroup : IDisposable {
        (bool found, T value) Get<T>(object key);
        T Set<T>(object key, T value);
        void Reset();
    }
}
