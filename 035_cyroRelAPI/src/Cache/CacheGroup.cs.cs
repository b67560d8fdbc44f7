/*
 * Groups memory-cache entries so they can be evicted together. Set registers each entry with a
 * sliding expiration and a change token from the current source, Reset cancels that source to
 * expire every entry added under it and installs a fresh one, and Get reads the cache directly.
 */
using System;
using System.Threading;
using cyroRel.Common;
using cyroRel.Utils;
using log4net;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;

namespace cyroRel.API.Cache
{
    /// <inheritdoc cref="ICacheGroup" />
    public class CacheGroup : ICacheGroup, IDisposable
    {
        internal static readonly ILog _log = LogManager.GetLogger(typeof(CacheGroup));
        private readonly IMemoryCache _cache;
        private readonly TimeSpan _slidingExpiration;
        private CancellationTokenSource _resetCacheToken;
        private readonly object _resetLock = new object();

        public CacheGroup(IMemoryCache cache, TimeSpan slidingExpiration)
        {
            _cache = cache ?? throw new ArgumentNullException(nameof(cache));
            _slidingExpiration = slidingExpiration;
            _resetCacheToken = new CancellationTokenSource();
        }

        /// <inheritdoc cref="ICacheGroup.Get{T}"/>
        public (bool, T?) Get<T>(object key)
        {
            // When the key is absent or its value isn't a T, the flag is false and the value is
            // default.
            return (_cache.TryGetValue(key, out T? value), value);
        }

        /// <inheritdoc cref="ICacheGroup.Set{T}"/>
        public T? Set<T>(object key, T? value)
        {
            // Holding the reset lock keeps Reset from swapping and disposing the source while its
            // token is being read here.
            lock (_resetLock)
            {
                _cache.CacheAdd(key, value, _log, null, _slidingExpiration, new IChangeToken[] { new CancellationChangeToken(_resetCacheToken.Token) }, CacheItemPriority.Normal, null);
            }
            return value;
        }

        /// <inheritdoc cref="ICacheGroup.Reset"/>
        public void Reset()
        {
            lock (_resetLock)
            {
            var oldToken = _resetCacheToken;
            // An already cancelled source is just replaced, never cancelled again.
            if (oldToken != null && !oldToken.IsCancellationRequested && oldToken.Token.CanBeCanceled)
            {
                _resetCacheToken = new CancellationTokenSource();
                oldToken.Cancel();
                oldToken.Dispose();
                return;
            }

            _resetCacheToken = new CancellationTokenSource();
            }
        }

        public void Dispose()
        {
            // Disposing expires the group's entries rather than leaving them cached.
            Reset();
        }
    }
}
