/*
 * Limits how many callers may hold a scope for the same key at once, while scopes for different
 * keys run in parallel. A dictionary guarded by one monitor maps each key to its number of free
 * slots. Enter or EnterAsync takes a slot, polling with a fixed delay until one is free, and
 * returns a disposable whose action calls Exit to give the slot back. Waiters are not queued:
 * whichever retry next finds a free slot gets it. After Dispose the table is cleared, Enter
 * throws, and scopes still open when they exit only log.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using cyroRel.Utils;

namespace cyroRel.Utils
{
    /// <summary>
    /// GroupScope on the other hand will only lock scopes with the same
    /// key, enabling parallel scopes with different keys, at the cost of
    /// using an inner dictionary
    ///
    /// <example>
    /// <code>
    ///     // services:
    ///     services.AddSingleton&lt;IGroupScope&lt;Guid>>(new GroupScope&lt;Guid&gt;());
    ///     
    ///     // use:
    ///     public class SomeService(
    ///             IGroupScope&lt;Guid&gt; groupScope,
    ///         ...) {
    ///
    ///         public void DoSomething(Guid itemId){
    ///             using(groupScope.Enter(itemId, "DoSomething")){
    ///                 ... // only be run if no same GroupScope&lt;Guid&gt;.Enter is executing at same time
    ///             }
    ///         }
    ///
    ///     }
    /// </code>
    /// </example>
    /// </summary>
    public class GroupScope<TKey> : IGroupScope<TKey>, IDisposable
    {
        public static readonly TimeSpan MinDelay = TimeSpan.FromMilliseconds(10);
        /// <summary>
        /// Free slots per key. A key starts at MaxEnter on first use, drops by one on each entry
        /// and rises by one on each exit. Keys are only removed by Dispose.
        /// </summary>
        private Dictionary<TKey, int> _locks { get; } = new Dictionary<TKey, int>();
        private object _lock { get; } = new object();
        /// <summary>
        /// Supplies Sleep and Delay. The internal constructor lets tests substitute it; otherwise
        /// DefaultWaiting is used.
        /// </summary>
        private IWaiting _waiting;
        /// <summary>
        /// May be null, so every log call goes through ?.; the ILogger-based constructor only
        /// builds one when a logger is given.
        /// </summary>
        private readonly IGroupScopeLog<TKey> _log;

        public int MaxEnter { get; }

        public TimeSpan Delay { get; }

        public GroupScope(
                TimeSpan? delay = null,
                int maxEnter = 1,
                ILogger logger = null,
                string loggerPrefix = null)
            : this(CreateLogger(logger, loggerPrefix), null, delay, maxEnter)
        { }

        public GroupScope(
                IGroupScopeLog<TKey> groupScopeLogger,
                TimeSpan? delay = null,
                int maxEnter = 1)
            : this(groupScopeLogger, null, delay, maxEnter)
        { }

        private static GroupScopeLog<TKey> CreateLogger(ILogger logger, string loggerPrefix){
            return logger != null
                ? new GroupScopeLog<TKey>(logger, loggerPrefix)
                : null;
        }

        internal GroupScope(
                IGroupScopeLog<TKey> groupScopeLogger,
                IWaiting waitingForTest,
                TimeSpan? delay = null,
                int maxEnter = 1)
        {
            // Defaults to 250 ms, and anything shorter than MinDelay is raised: for example 1 ms
            // becomes 10 ms, so the polling loops never retry with zero delay.
            Delay = delay ?? TimeSpan.FromMilliseconds(250);
            if (Delay < MinDelay){
                Delay = MinDelay;
            }
            MaxEnter = maxEnter;
            if (maxEnter < 1){
                throw new ArgumentException($"Expecting value equal or greaten than 1", nameof(maxEnter));
            }
            _waiting = waitingForTest ?? new DefaultWaiting();
            _log = groupScopeLogger;
        }

        public IDisposable Enter(
                TKey key,
                string reason = null)
        {
            if (_isDisposed){
                throw new ObjectDisposedException("The GroupScope is already disposed");
            }
            var wait = 0;
            while(true){
                var count = -1;
                // Reading and decrementing happen under one lock, so two callers cannot both take
                // the last slot. Example with MaxEnter 2: the first entry sees 2 and stores 1, the
                // second sees 1 and stores 0, and a third sees 0 and falls through to wait.
                lock(_lock){
                    count = GetCount(key);
                    if (count > 0){
                        _log?.LogEnter(key, count, reason, false);
                        _locks[key] = --count;
                        // the return value is the result of this method:
                        return new DisposableScope(() => {
                            Exit(key, reason, false);
                        });
                    }
                }
                // wait is 1 on the first retry. The sleep happens outside the lock, so Exit can
                // return a slot meanwhile.
                wait++;
                _log?.LogWait(key, wait, reason, false);
                _waiting.Sleep(Delay);
            }
        }

        public async Task<IDisposable> EnterAsync(
                TKey key,
                string reason = null)
        {
            if (_isDisposed){
                throw new ObjectDisposedException("The GroupScope is already disposed");
            }
            var wait = 0;
            while(true){
                var count = -1;
                // Same slot check as Enter. The lock is released before the await below, since C#
                // does not allow await inside a lock statement.
                lock(_lock){
                    count = GetCount(key);
                    if (count > 0){
                        _log?.LogEnter(key, count, reason, true);
                        _locks[key] = --count;
                        // the return value is the result of this method:
                        return new DisposableScope(() => {
                            Exit(key, reason, true);
                        });
                    }
                }
                wait++;
                _log?.LogWait(key, wait, reason, true);
                // ConfigureAwait(false) keeps the retry loop off any captured synchronization
                // context.
                await _waiting.Delay(Delay).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Creates the entry the first time a key is seen, so a new key starts with MaxEnter free
        /// slots. Must be called while holding _lock.
        /// </summary>
        private int GetCount(TKey key){
            if (!_locks.TryGetValue(key, out var count)){
                return _locks[key] = MaxEnter;
            } else {
                return count;
            }
        }

        private void Exit(
                TKey key,
                string reason,
                bool async)
        {
            // After Dispose the table has been cleared, so instead of restoring a slot the exit is
            // only logged.
            if (_isDisposed){
                _log?.LogExitDisposed(key, reason, async);
                return;
            }
            lock(_lock){
                // Only an existing entry is incremented. The logged count is the value before the
                // slot is returned.
                if (_locks.TryGetValue(key, out var count)){
                    _log?.LogExit(key, count, reason, async);
                    _locks[key] = ++count;
                }
            }
        }

        public override string ToString()
        {
            return this.FormatToString(ToStringValues());
        }

        /// <summary>
        /// Maps each key's string form to its free-slot count, for FormatToString.
        /// </summary>
        private object ToStringValues(){
            var result = new ExpandoObject();
            _locks.ForEach(a => {
                result.add(
                    $"{a.Key}",
                    a.Value);
            });
            return result;
        }

        /// <summary>
        /// Keys remain after their scopes close, so a key showing MaxEnter is currently unused.
        /// </summary>
        public IEnumerable<(TKey key, int count)> State =>
            _locks.Select(a => (a.Key, a.Value));

        private bool _isDisposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both the explicit call and the finalizer path clear the table and set the flag; any
        /// later call returns early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_isDisposed) return;

            _locks.Clear();
            
            _isDisposed = true;
        }

        ~GroupScope()
        {
            Dispose(false);
        }
    }
}
