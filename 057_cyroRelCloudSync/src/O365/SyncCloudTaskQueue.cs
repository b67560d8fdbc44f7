/*
 * Passes SyncRequest items from producers, such as the notification controller, to a consumer in
 * first-in, first-out order through a blocking collection backed by a concurrent queue.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace cyroRel.CloudSync.O365
{
    public class SyncCloudTaskQueue : ISyncCloudTaskQueue, IDisposable
    {
        private BlockingCollection<SyncRequest> _workItems = new BlockingCollection<SyncRequest>(new ConcurrentQueue<SyncRequest>());

        public void Enqueue(SyncRequest sync)
        {
            _workItems.Add(sync);
        }

        /// <summary>
        /// Blocks until an item is available. Cancelling the token returns null instead of
        /// throwing, so callers must treat null as a stop signal.
        /// </summary>
        public SyncRequest Dequeue(CancellationToken token)
        {
            try
            {
                var ret = _workItems.Take(token);
                return ret;
            }
            catch (OperationCanceledException) //задача была остановлена
            {
                return null;
            }
        }

        /// <summary>
        /// Disposes the collection and clears the field.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _workItems?.Dispose();
                _workItems = null;
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
