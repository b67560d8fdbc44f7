/*
 * Every GetEnumerator call starts its own background task that copies the source into a
 * BlockingCollection. The caller's thread then loops: it retries the waiting items that are due,
 * ends once the source is done and nothing waits, and otherwise waits for a new item no longer
 * than the earliest due time. Only the enumerating thread touches the waiting list and Try.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API.Cache
{
    /// <summary>
    /// Items come from a (blocking) source and each is handed to process: true means ready (yielded), false not yet
    /// (tried again at the time nextAttempt gives, UTC), null finished without result (dropped). Items waiting for
    /// another try do not hold up new items from the source.
    /// </summary>
    public class ReadyItemCollection<T> : IEnumerable<T>
    {
        private readonly IEnumerable<T> _source;
        private readonly CancellationToken _token;
        private readonly Func<T, bool?> _process;
        private readonly Func<T, DateTime> _nextAttempt;

        public ReadyItemCollection(IEnumerable<T> source, CancellationToken token, Func<T, bool?> process, Func<T, DateTime> nextAttempt)
        {
            _source = source;
            _token = token;
            _process = process;
            _nextAttempt = nextAttempt;
        }

        public IEnumerator<T> GetEnumerator()
        {
            var incoming = new BlockingCollection<T>();
            var waiting = new List<KeyValuePair<DateTime, T>>();
            Task.Run(() =>
            {
                try { foreach (var item in _source) incoming.Add(item); }
                catch (OperationCanceledException) { }
                finally { incoming.CompleteAdding(); }
            });

            while (true)
            {
                _token.ThrowIfCancellationRequested();

                // ToList takes a snapshot because the loop removes entries, and Try may add the
                // same item again with a new time.
                var due = waiting.Where(w => w.Key <= DateTime.UtcNow).ToList();
                foreach (var entry in due)
                {
                    waiting.Remove(entry);
                    if (Try(entry.Value, waiting))
                        yield return entry.Value;
                }

                // Items still waiting keep the enumeration alive after the source ends.
                if (incoming.IsCompleted && waiting.Count == 0)
                    yield break;

                // The wait lasts until the earliest due entry: an entry due in 1.5 s gives 1500
                // ms, and an overdue one gives 0. With nothing waiting, the wait is endless.
                TimeSpan wait = waiting.Count == 0
                    ? Timeout.InfiniteTimeSpan
                    : TimeSpan.FromTicks(Math.Max(0, (waiting.Min(w => w.Key) - DateTime.UtcNow).Ticks));

                // Once the source is done, only the token can cut the wait short; the next pass
                // then throws at ThrowIfCancellationRequested.
                if (incoming.IsCompleted)
                    _token.WaitHandle.WaitOne(wait);
                else if (incoming.TryTake(out T next, wait == Timeout.InfiniteTimeSpan ? Timeout.Infinite : (int)Math.Min(int.MaxValue, (long)wait.TotalMilliseconds), _token)
                         && Try(next, waiting))
                    yield return next;
            }
        }

        private bool Try(T item, List<KeyValuePair<DateTime, T>> waiting)
        {
            bool? ready = _process(item);
            // Null (finished) adds nothing, so the item is dropped.
            if (ready == false)
                waiting.Add(new KeyValuePair<DateTime, T>(_nextAttempt(item), item));
            return ready == true;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
