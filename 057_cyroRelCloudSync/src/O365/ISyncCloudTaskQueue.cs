using System.Threading;

namespace cyroRel.CloudSync.O365
{
    /// <summary>
    /// The kinds of work the background sync service handles (BackgroundSyncService.ExecuteTask).
    /// The numbers are those of Program's ManualSyncType (SyncSubscription = 0, ClearEmptyFolder = 3).
    /// </summary>
    public enum SyncType
    {
        /// <summary>Sync the changes of one subscription (Graph change notification or /SyncNow).</summary>
        SyncSubscription = 0,
        /// <summary>Sync every subscription and (re)subscribe, e.g. after the start.</summary>
        SyncAfterStart = 1,
        /// <summary>Renew the subscriptions that expire soon (hourly timer).</summary>
        SyncRefreshExpired = 2,
        /// <summary>Remove empty folders of DeleteOnArchive subscriptions.</summary>
        SyncClearEmptyFolder = 3,
    }

    /// <summary>
    /// The queue between the notification controller / timers and the background sync service.
    /// SyncCloudTaskQueue implements it.
    /// </summary>
    public interface ISyncCloudTaskQueue
    {
        void Enqueue(SyncRequest sync);

        /// <summary>Blocks until a request arrives; null when the token was cancelled.</summary>
        SyncRequest Dequeue(CancellationToken token);
    }
}
