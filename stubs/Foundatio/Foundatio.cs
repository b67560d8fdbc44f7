// Stand-in for Foundatio (not served by any registry): an in-process cache, a lock provider on
// top of it and an in-process message bus, registered the way Foundatio's builder does.
using System.Collections.Concurrent;
using Foundatio.Caching;
using Foundatio.Lock;
using Foundatio.Messaging;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;

namespace Foundatio
{
    public static class FoundatioServiceCollectionExtensions
    {
        public static FoundatioBuilder AddFoundatio(this IServiceCollection services)
        {
            ArgumentNullException.ThrowIfNull(services);
            return new FoundatioBuilder(services);
        }
    }

    public class FoundatioBuilder
    {
        public FoundatioBuilder(IServiceCollection services)
        {
            Services = services;
            Caching = new CachingBuilder(this);
            Locking = new LockingBuilder(this);
            Messaging = new MessagingBuilder(this);
        }

        public IServiceCollection Services { get; }
        public CachingBuilder Caching { get; }
        public LockingBuilder Locking { get; }
        public MessagingBuilder Messaging { get; }

        public class CachingBuilder
        {
            private readonly FoundatioBuilder builder;
            internal CachingBuilder(FoundatioBuilder builder) => this.builder = builder;

            public FoundatioBuilder UseInMemory()
            {
                builder.Services.Replace(ServiceDescriptor.Singleton<ICacheClient, InMemoryCacheClient>());
                return builder;
            }
        }

        public class LockingBuilder
        {
            private readonly FoundatioBuilder builder;
            internal LockingBuilder(FoundatioBuilder builder) => this.builder = builder;

            /// <summary>Locks kept in the registered cache client.</summary>
            public FoundatioBuilder UseCache()
            {
                builder.Services.Replace(ServiceDescriptor.Singleton<ILockProvider>(sp => new CacheLockProvider(sp.GetRequiredService<ICacheClient>())));
                return builder;
            }
        }

        public class MessagingBuilder
        {
            private readonly FoundatioBuilder builder;
            internal MessagingBuilder(FoundatioBuilder builder) => this.builder = builder;

            public FoundatioBuilder UseInMemory()
            {
                builder.Services.Replace(ServiceDescriptor.Singleton<IMessageBus, InMemoryMessageBus>());
                return builder;
            }
        }
    }
}

namespace Foundatio.Caching
{
    /// <summary>
    /// Only AddAsync and RemoveIfEqualAsync are declared here, while Foundatio's ICacheClient also
    /// has get, set, remove, increment and other members.
    /// </summary>
    public interface ICacheClient
    {
        /// <summary>Adds the value only if the key is not there (or has expired); true when added.</summary>
        Task<bool> AddAsync<T>(string key, T value, TimeSpan? expiresIn = null);
        /// <summary>Removes the key only while it holds the expected value.</summary>
        Task<bool> RemoveIfEqualAsync<T>(string key, T expected);
    }

    public class InMemoryCacheClient : ICacheClient
    {
        private readonly ConcurrentDictionary<string, Entry> entries = new(StringComparer.Ordinal);

        private sealed record Entry(object Value, DateTime? ExpiresUtc)
        {
            public bool IsExpired => ExpiresUtc != null && ExpiresUtc <= DateTime.UtcNow;
        }

        private static DateTime? Expires(TimeSpan? expiresIn) => expiresIn == null ? null : DateTime.UtcNow.Add(expiresIn.Value);

        public Task<bool> AddAsync<T>(string key, T value, TimeSpan? expiresIn = null)
        {
            ArgumentNullException.ThrowIfNull(key);
            var entry = new Entry(value, Expires(expiresIn));
            while (true)
            {
                if (entries.TryAdd(key, entry))
                    return Task.FromResult(true);
                if (!entries.TryGetValue(key, out var existing))
                    continue;
                if (!existing.IsExpired)
                    return Task.FromResult(false);
                if (entries.TryUpdate(key, entry, existing))
                    return Task.FromResult(true);
            }
        }

        public Task<bool> RemoveIfEqualAsync<T>(string key, T expected)
        {
            ArgumentNullException.ThrowIfNull(key);
            if (entries.TryGetValue(key, out var entry) && Equals(entry.Value, expected))
                return Task.FromResult(entries.TryRemove(new KeyValuePair<string, Entry>(key, entry)));
            return Task.FromResult(false);
        }
    }
}

namespace Foundatio.Lock
{
    /// <summary>A held lock; disposing it releases it (the callers use it with await using).</summary>
    public interface ILock : IAsyncDisposable
    {
    }

    public interface ILockProvider
    {
        /// <summary>
        /// Waits until the resource is free and takes it for timeUntilExpires (default 20 minutes);
        /// null when the token is cancelled first (without a cancellable token, after 30 seconds).
        /// </summary>
        Task<ILock> AcquireAsync(string resource, TimeSpan? timeUntilExpires = null, bool releaseOnDispose = true, CancellationToken cancellationToken = default);
    }

    public class CacheLockProvider : ILockProvider
    {
        private static readonly TimeSpan defaultLease = TimeSpan.FromMinutes(20);
        private static readonly TimeSpan defaultAcquireTimeout = TimeSpan.FromSeconds(30);
        private readonly ICacheClient cache;

        /// <summary>
        /// Only the cache is taken here, and AcquireAsync polls it with a doubling delay.
        /// Foundatio's CacheLockProvider also takes a message bus, and waiters are woken by
        /// lock-released messages.
        /// </summary>
        public CacheLockProvider(ICacheClient cache)
        {
            this.cache = cache ?? throw new ArgumentNullException(nameof(cache));
        }

        private static string Key(string resource) => "lock:" + resource;

        public async Task<ILock> AcquireAsync(string resource, TimeSpan? timeUntilExpires = null, bool releaseOnDispose = true, CancellationToken cancellationToken = default)
        {
            ArgumentException.ThrowIfNullOrEmpty(resource);
            using var timeout = cancellationToken.CanBeCanceled ? null : new CancellationTokenSource(defaultAcquireTimeout);
            var token = timeout?.Token ?? cancellationToken;
            var lockId = Guid.NewGuid().ToString("N");
            var delay = TimeSpan.FromMilliseconds(10);

            while (true)
            {
                if (await cache.AddAsync(Key(resource), lockId, timeUntilExpires ?? defaultLease))
                    return new CacheLock(this, resource, lockId, releaseOnDispose);
                try
                {
                    await Task.Delay(delay, token);
                }
                catch (OperationCanceledException)
                {
                    return null;
                }
                if (delay < TimeSpan.FromMilliseconds(200))
                    delay += delay;
            }
        }

        private Task ReleaseAsync(string resource, string lockId)
        {
            return cache.RemoveIfEqualAsync(Key(resource), lockId);
        }

        /// <summary>
        /// Resource and LockId are private here and the lock cannot be renewed, whereas Foundatio's
        /// ILock exposes its resource and lock id along with RenewAsync and ReleaseAsync.
        /// </summary>
        private sealed class CacheLock : ILock
        {
            private readonly CacheLockProvider provider;
            private readonly bool releaseOnDispose;
            private int released;

            public CacheLock(CacheLockProvider provider, string resource, string lockId, bool releaseOnDispose)
            {
                this.provider = provider;
                this.releaseOnDispose = releaseOnDispose;
                Resource = resource;
                LockId = lockId;
            }

            private string Resource { get; }
            private string LockId { get; }

            private Task ReleaseAsync()
            {
                return Interlocked.Exchange(ref released, 1) == 0 ? provider.ReleaseAsync(Resource, LockId) : Task.CompletedTask;
            }

            public async ValueTask DisposeAsync()
            {
                if (releaseOnDispose)
                    await ReleaseAsync();
            }
        }
    }
}

namespace Foundatio.Messaging
{
    public interface IMessageBus
    {
        Task PublishAsync<T>(T message, CancellationToken cancellationToken = default) where T : class;
        Task SubscribeAsync<T>(Func<T, CancellationToken, Task> handler, CancellationToken cancellationToken = default) where T : class;
    }

    /// <summary>Delivers each published message to the subscribers of its type (or a base type) in this process.</summary>
    public class InMemoryMessageBus : IMessageBus
    {
        private readonly ConcurrentBag<(Type Type, Func<object, CancellationToken, Task> Handler)> subscribers = new();

        public async Task PublishAsync<T>(T message, CancellationToken cancellationToken = default) where T : class
        {
            ArgumentNullException.ThrowIfNull(message);
            foreach (var (type, handler) in subscribers)
            {
                if (type.IsInstanceOfType(message))
                    await handler(message, cancellationToken);
            }
        }

        public Task SubscribeAsync<T>(Func<T, CancellationToken, Task> handler, CancellationToken cancellationToken = default) where T : class
        {
            ArgumentNullException.ThrowIfNull(handler);
            // The cancellationToken is ignored here, so a subscription is never removed; in
            // Foundatio, cancelling that token unsubscribes the handler.
            subscribers.Add((typeof(T), (message, ct) => handler((T)message, ct)));
            return Task.CompletedTask;
        }
    }
}
