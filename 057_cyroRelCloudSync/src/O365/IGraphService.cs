using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace cyroRel.CloudSync.O365;

/// <summary>
/// Access to Microsoft Graph (drives, items, subscriptions). GraphService implements it;
/// BackgroundSyncService and Program (/Dump) call it.
/// </summary>
public interface IGraphService
{
    GraphServiceClient GraphClient { get; }

    GraphServiceClient GetAuthenticatedClient();

    GraphServiceClient GetDaemonAuthenticatedClient();

    Task ListFolder(string? driveId, string itemId, Action<DriveItemFolder> action, CancellationToken cancellationToken);

    Task<string?> FindChanges(string resourcePath, string? deltaToken, Action<DriveItemChange>? action, CancellationToken cancellationToken);

    Task Unsubscribe(string subscriptionId);

    Task<string> Subscribe(string resourcePath, string clientSecret, DateTime? expiration = null, string subscriptionId = null);

    Task<string> GetFileLinkAsync(string driveId, string fileId, bool forEdit);

    Task<FileDownload> GetStreamAsync(string driveId, string fileId, CancellationToken cancellationToken = default);

    Task<DriveItem> GetDriveItem(string fileAbsoluteUrl);

    Task<DriveItem> GetDriveItem(string driveId, string itemId);

    Task<bool> DeleteItem(string driveId, string itemId, string? tag);
}
