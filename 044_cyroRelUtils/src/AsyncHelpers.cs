/*
 * Runs an async delegate to completion on the calling thread. It installs a private
 * synchronization context, posts the delegate to that context's queue and pumps the queue on the
 * caller's thread until the delegate ends. Continuations that resume on the context run in the
 * same loop. An exception is captured and rethrown with its original stack trace after the
 * previous context is restored. The non-generic overload wraps its delegate into the generic one,
 * which returns null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Utils
{
    /// <summary>
    /// Runs an async function to completion on the calling thread (046 calls AsyncHelpers.RunSync).
    /// The continuations are pumped on this thread through its own synchronization context, so code
    /// after an await stays on the caller's thread (e.g. the UI thread) without deadlocking on it.
    /// </summary>
    public static class AsyncHelpers
    {
        public static void RunSync(Func<Task> task)
        {
            RunSync<object>(async () =>
            {
                // ConfigureAwait(true) makes the continuation post back to the exclusive context,
                // so it runs inside the message loop.
                await task().ConfigureAwait(true);
                return null;
            });
        }

        public static T RunSync<T>(Func<Task<T>> task)
        {
            if (task == null)
                throw new ArgumentNullException(nameof(task));

            var oldContext = SynchronizationContext.Current;
            var context = new ExclusiveSynchronizationContext();
            SynchronizationContext.SetSynchronizationContext(context);
            T result = default(T);
            try
            {
                // The delegate is posted rather than called, so even its synchronous start runs
                // inside the loop that begins below.
                context.Post(async _ =>
                {
                    try
                    {
                        result = await task().ConfigureAwait(true);
                    }
                    catch (Exception ex)
                    {
                        context.Error = ExceptionDispatchInfo.Capture(ex);
                    }
                    finally
                    {
                        // The finally ends the loop on success and failure alike; without it
                        // BeginMessageLoop would wait forever.
                        context.EndMessageLoop();
                    }
                }, null);
                context.BeginMessageLoop();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(oldContext);
            }

            // The exception is rethrown only after the old context is back, so the caller never
            // sees the private context left installed.
            context.Error?.Throw();
            return result;
        }

        private sealed class ExclusiveSynchronizationContext : SynchronizationContext
        {
            private readonly AutoResetEvent _workItemsWaiting = new AutoResetEvent(false);
            private readonly Queue<Tuple<SendOrPostCallback, object>> _items = new Queue<Tuple<SendOrPostCallback, object>>();
            private bool _done;

            public ExceptionDispatchInfo Error { get; set; }

            public override void Send(SendOrPostCallback d, object state)
            {
                throw new NotSupportedException("We cannot send to our same thread");
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                // Posts can come from other threads that complete awaited work, hence the lock;
                // Set wakes a waiting loop.
                lock (_items)
                    _items.Enqueue(Tuple.Create(d, state));
                _workItemsWaiting.Set();
            }

            public void EndMessageLoop()
            {
                // Setting _done through a posted item lets every item queued before it run first,
                // and the flag is written on the loop thread.
                Post(_ => _done = true, null);
            }

            public void BeginMessageLoop()
            {
                while (!_done)
                {
                    Tuple<SendOrPostCallback, object> task = null;
                    // The item is dequeued under the lock but run outside it, so callbacks can
                    // post without deadlocking. When the queue is empty the loop waits; a Set made
                    // before WaitOne stays signalled, so no wake-up is lost.
                    lock (_items)
                    {
                        if (_items.Count > 0)
                            task = _items.Dequeue();
                    }
                    if (task != null)
                        task.Item1(task.Item2);
                    else
                        _workItemsWaiting.WaitOne();
                }
            }

            /// <summary>
            /// Returning the same instance means every copy feeds the one queue the loop drains.
            /// </summary>
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
