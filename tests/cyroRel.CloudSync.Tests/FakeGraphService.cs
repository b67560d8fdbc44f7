/*
 * Implements IGraphService for the sync tests and answers only FindChanges, Subscribe and
 * Unsubscribe. FindChanges never calls its action, so every drive looks empty, and it returns a
 * new delta token on each call. Subscribe always returns graph-sub-1, and Unsubscribe records the
 * ids it receives for later assertions. Every other member throws NotSupportedException, so a test
 * fails if the code under test reaches one of them.
 */
using cyroRel.CloudSync.O365;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace cyroRel.CloudSync.Tests;

/// <summary>
/// Test double for Microsoft Graph (no tenant here): an empty drive whose delta token counts up,
/// and subscriptions that get the id graph-sub-1.
/// </summary>
internal sealed class FakeGraphService : IGraphService
{
    /// <summary>
    /// Counter behind the delta tokens, raised with Interlocked because the worker may call from
    /// another thread: the first call gives delta-1, the second delta-2.
    /// </summary>
    private int delta;

    public List<string> Unsubscribed { get; } = new();

    public GraphServiceClient GraphClient => throw new NotSupportedException();

    public GraphServiceClient GetAuthenticatedClient() => throw new NotSupportedException();

    public GraphServiceClient GetDaemonAuthenticatedClient() => throw new NotSupportedException();

    public Task<string> FindChanges(string resourcePath, string deltaToken, Action<DriveItemChange> action, CancellationToken cancellationToken)
        => Task.FromResult("delta-" + Interlocked.Increment(ref delta));

    public Task<string> Subscribe(string resourcePath, string clientSecret, DateTime? expiration = null, string subscriptionId = null)
        => Task.FromResult("graph-sub-1");

    public Task Unsubscribe(string subscriptionId)
    {
        // Locked on the list itself because the worker's thread adds to it while the test thread
        // may read it.
        lock (Unsubscribed)
            Unsubscribed.Add(subscriptionId);
        return Task.CompletedTask;
    }

    public Task ListFolder(string driveId, string itemId, Action<DriveItemFolder> action, CancellationToken cancellationToken) => throw new NotSupportedException();

    public Task<string> GetFileLinkAsync(string driveId, string fileId, bool forEdit) => throw new NotSupportedException();

    public Task<FileDownload> GetStreamAsync(string driveId, string fileId, CancellationToken cancellationToken = default) => throw new NotSupportedException();

    public Task<DriveItem> GetDriveItem(string fileAbsoluteUrl) => throw new NotSupportedException();

    public Task<DriveItem> GetDriveItem(string driveId, string itemId) => throw new NotSupportedException();

    public Task<bool> DeleteItem(string driveId, string itemId, string tag) => throw new NotSupportedException();
}
