/*
 * Wraps Microsoft Graph for OneDrive and SharePoint drives, using an app-only token. It lists
 * subfolders with paging, reads delta changes and returns the next delta token, and creates,
 * renews and deletes change-notification subscriptions. It also streams file content, resolves
 * items by share URL or id, and deletes items conditionally. Every public operation goes through
 * the lazily built GraphClient, whose authentication provider fetches a token through one MSAL
 * confidential client app for each request.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text.Json;
using System.Web;
using Microsoft.Extensions.Options;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using Microsoft.Identity.Client;
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using DeltaRequestBuilder = Microsoft.Graph.Drives.Item.Items.Item.Delta.DeltaRequestBuilder;
using ChildrenRequestBuilder = Microsoft.Graph.Drives.Item.Items.Item.Children.ChildrenRequestBuilder;

namespace cyroRel.CloudSync.O365;

public class GraphService : IGraphService
{
    private readonly ILogger<GraphService> _logger;
    private readonly Configuration _config;
    /// <summary>
    /// Holds the client once GraphClient has built it; GetAuthenticatedClient does not read or set
    /// it.
    /// </summary>
    private GraphServiceClient? _graphClient;

    public GraphService(ILogger<GraphService> logger, IOptions<AppSettings> optionsAccessor)
    {
        this._logger = logger;
        // If optionsAccessor, its Value or O365 is null, _config is left null without error here,
        // and the first member that reads it fails instead.
        this._config = optionsAccessor?.Value?.O365!;
    }

    /// <summary>
    /// Builds the daemon client on first access and reuses it for every later call on this
    /// instance.
    /// </summary>
    public GraphServiceClient GraphClient => this._graphClient ??= this.GetDaemonAuthenticatedClient();

    /// <summary>
    /// Builds a new client, with its own MSAL app and token cache, on each call instead of
    /// returning the cached one.
    /// </summary>
    public GraphServiceClient GetAuthenticatedClient()
    {
        return this.GetDaemonAuthenticatedClient();
    }

    /// <summary>
    /// Reports only children that are folders; files are skipped. Cancellation between items ends
    /// the method quietly, while a cancelled GetAsync may still throw.
    /// </summary>
    public async Task ListFolder(
        string? driveId,
        string itemId,
        Action<DriveItemFolder> action,
        CancellationToken cancellationToken)
    {
        // The first page is requested with the $select from GetFolderChildrenSelect; later pages
        // are fetched from the raw next links.
        var childrenPage = await this.GetFolderChildrenRequest(driveId, itemId)
            .GetAsync(GetFolderChildrenSelect, cancellationToken)
            .ConfigureAwait(false);
        {
            foreach (var driveItem in childrenPage.Value)
            {
                if (cancellationToken.IsCancellationRequested)
                    return;
                if (driveItem.Folder is null)
                    continue;

                // A missing modified time becomes DateTime.MaxValue and a missing child count
                // becomes -1. On this first page the drive id is the driveId argument.
                action(new DriveItemFolder(
                    driveId,
                    driveItem.Id,
                    driveItem.Name,
                    driveItem.LastModifiedDateTime?.UtcDateTime ?? DateTime.MaxValue,
                    driveItem.Folder.ChildCount ?? -1,
                    driveItem.ETag));
            }
        }

        while (childrenPage.OdataNextLink != null)
        {
            // The next link is a full URL, so a builder is made from it directly instead of going
            // through GetFolderChildrenRequest.
            childrenPage = await new ChildrenRequestBuilder(childrenPage.OdataNextLink, this.GraphClient.RequestAdapter).GetAsync(cancellationToken: cancellationToken).ConfigureAwait(false);
            foreach (var driveItem in childrenPage.Value)
            {
                if (cancellationToken.IsCancellationRequested)
                    return;
                if (driveItem.Folder is null)
                    continue;

                // On later pages the drive id comes from each item's ParentReference, which the
                // null-forgiving operator assumes is present.
                action(new DriveItemFolder(
                    driveItem.ParentReference!.DriveId,
                    driveItem.Id,
                    driveItem.Name,
                    driveItem.LastModifiedDateTime?.UtcDateTime ?? DateTime.MaxValue,
                    driveItem.Folder.ChildCount ?? -1,
                    driveItem.ETag));
            }
        }
    }

    /// <summary>
    /// Passes every changed item to action and returns the token for the next call. With no
    /// deltaToken it enumerates everything and marks each change as initial. It returns null on
    /// cancellation and an empty string when no delta link came back.
    /// </summary>
    public async Task<string?> FindChanges(
        string resourcePath,
        string? deltaToken,
        Action<DriveItemChange>? action,
        CancellationToken cancellationToken)
    {
        var queryOptions = new List<KeyValuePair<string, string>>(1);
        if (!string.IsNullOrEmpty(deltaToken))
            queryOptions.Add(new KeyValuePair<string, string>("token", deltaToken));

        {
            // With no callback, each change is written to the console as a line of id, ctag, name,
            // modifier and drive.
            action ??= changeItem =>
            {
                var (driveItem, _) = changeItem;
                Console.WriteLine(
                    $" Id: '{driveItem.Id}' Ctag: '{driveItem.CTag}' - {driveItem.Name} - {driveItem.LastModifiedBy?.User?.Id}, Drive: '{driveItem.ParentReference?.DriveId}'");
            };
        }

        var deltaRequest = this.GetDeltaRequest(resourcePath, queryOptions);
        Microsoft.Graph.Drives.Item.Items.Item.Delta.DeltaGetResponse page;
        try
        {
            // AddPreferDeltaHeader adds the Prefer header to each page request, including the
            // retry and the next-link requests.
            page = await deltaRequest.GetAsDeltaGetResponseAsync(AddPreferDeltaHeader, cancellationToken).ConfigureAwait(false);
        }
        catch (ODataError ex) when (string.Equals(ex.Error?.Code, "resyncRequired", StringComparison.Ordinal))
        {
            // resyncRequired means the stored token can no longer be used, so the query is
            // repeated with no token as a full enumeration.
            this._logger.LogWarning(
                "FindChanges: Path: {resourcePath} Token: {deltaToken} failed - do full sync!",
                resourcePath,
                deltaToken);
            // Clearing deltaToken before isInitial is computed marks the items of this full resync
            // as initial changes.
            deltaToken = null;
            // A fresh list is needed because GetDeltaRequest appends $select to the list it
            // receives; reusing the old one would carry the stale token and a second $select.
            queryOptions = new List<KeyValuePair<string, string>>(1);
            deltaRequest = this.GetDeltaRequest(resourcePath, queryOptions);
            page = await deltaRequest.GetAsDeltaGetResponseAsync(AddPreferDeltaHeader, cancellationToken).ConfigureAwait(false);
        }

        if (cancellationToken.IsCancellationRequested)
            return null;
        var isInitial = string.IsNullOrEmpty(deltaToken);
        foreach (var driveItem in page.Value)
        {
            if (cancellationToken.IsCancellationRequested)
                return null;

            action(new DriveItemChange(driveItem, isInitial));
        }

        // deltaLink is overwritten on every page, so its final value comes from the last page
        // read.
        string? deltaLink = page?.OdataDeltaLink ?? "";
        while (page?.OdataNextLink != null)
        {
            deltaRequest = new DeltaRequestBuilder(page.OdataNextLink, this.GraphClient.RequestAdapter);
            page = await deltaRequest.GetAsDeltaGetResponseAsync(AddPreferDeltaHeader, cancellationToken).ConfigureAwait(false);
            deltaLink = page?.OdataDeltaLink ?? "";
            foreach (var driveItem in page!.Value)
            {
                if (cancellationToken.IsCancellationRequested)
                    return null;
                action(new DriveItemChange(driveItem, isInitial));
            }
        }

        if (!string.IsNullOrEmpty(deltaLink))
        {
            // Only the token query value is returned. For example, a delta link ending in
            // "?token=abc" yields "abc", and a link without a token parameter yields null.
            var queryStrings = HttpUtility.ParseQueryString(new Uri(deltaLink).Query);
            deltaLink = queryStrings.Get("token");
        }

        return deltaLink;
    }

    /// <summary>
    /// A subscription that no longer exists (ResourceNotFound) counts as already removed. Any other
    /// OData error is logged and rethrown.
    /// </summary>
    public async Task Unsubscribe(string subscriptionId)
    {
        this._logger.LogInformation("Unsubscribe {subscriptionId}", subscriptionId);
        try
        {
            await this.GraphClient.Subscriptions[subscriptionId].DeleteAsync().ConfigureAwait(false);
        }
        catch (ODataError ex)
        {
            if (string.Equals(ex?.Error?.Code, "ResourceNotFound", StringComparison.Ordinal))
            {
                this._logger.LogInformation(
                    "Subscribe failed to update existing Subscription {subscriptionId} - ResourceNotFound",
                    subscriptionId);
                return;
            }

            this._logger.LogError(ex, "Subscribe failed to update existing Subscription {subscriptionId}", subscriptionId);
            throw;
        }
    }

    /// <summary>
    /// With no subscriptionId, it always creates a new subscription. Otherwise it first PATCHes the
    /// expiry of the given one and returns the same id when the resource, client state and id all
    /// match. If they differ, it deletes that subscription and creates a new one.
    /// </summary>
    public async Task<string> Subscribe(string resourcePath,  string clientSecret, DateTime? expiration = null, string subscriptionId = null)
    {
        var notificationUrl = this._config.NotificationUrl;
        this._logger.LogInformation(
            "Subscribe Path: {resourcePath}, Url: {notificationUrl} ",
            resourcePath,
            notificationUrl);

        if (!string.IsNullOrEmpty(subscriptionId))
        {
            Subscription subscription;
            try
            {
                // The PATCH body carries only the new expiry, which defaults to 24 hours from now
                // in UTC.
                var subscriptionParam = new Subscription
                {
                    ExpirationDateTime = expiration ?? DateTime.UtcNow.AddHours(24)
                };

                subscription = await this.GraphClient.Subscriptions[subscriptionId]
                    .PatchAsync(subscriptionParam).ConfigureAwait(false);
                if (string.Equals(subscription.Resource, resourcePath, StringComparison.Ordinal)
                    && string.Equals(subscription.ClientState, clientSecret, StringComparison.Ordinal)
                    && string.Equals(subscription.Id, subscriptionId, StringComparison.Ordinal))
                {
                    return subscriptionId;
                }

                this._logger.LogWarning(
                    "Subscribe found a different Subscription '{subscriptionId}', remove and re-create it.",
                    subscriptionId);
                await this.GraphClient.Subscriptions[subscriptionId].DeleteAsync().ConfigureAwait(false);
            }
            catch (ODataError ex)
            {
                if (string.Equals(ex?.Error?.Code, "ResourceNotFound", StringComparison.Ordinal))
                    this._logger.LogInformation(
                        "Subscribe failed to update existing Subscription {subscriptionId} - ResourceNotFound",
                        subscriptionId);
                else
                    this._logger.LogError(
                        ex,
                        "Subscribe failed to update existing Subscription {subscriptionId}",
                        subscriptionId);
            }
        }

        // clientSecret is sent as ClientState, which is the value checked in the comparison above;
        // notifications are asked for "updated" changes only.
        var newSubscription = new Subscription
        {
            ChangeType = "updated",
            NotificationUrl = notificationUrl,
            Resource = resourcePath,
            ExpirationDateTime = expiration ?? DateTime.UtcNow.AddHours(24),
            ClientState = clientSecret,
            LatestSupportedTlsVersion = "v1_2"
        };

        // The returned id replaces the subscriptionId parameter, and callers must store it for
        // later renewals and Unsubscribe.
        var result = await this.GraphClient.Subscriptions.PostAsync(newSubscription).ConfigureAwait(false);

        subscriptionId = result.Id;
        this._logger.LogInformation(
            "Subscribe: Path: {resourcePath}, Url: {notificationUrl} -> Id {subscriptionId}.",
            resourcePath,
            notificationUrl,
            subscriptionId);

        return subscriptionId;
    }

    /// <summary>
    /// Returns the item's WebUrl with "?web=1" appended.
    /// </summary>
    public async Task<string> GetFileLinkAsync(string driveId, string fileId, bool forEdit)
    {
        var item = await this.GraphClient.Drives[driveId].Items[fileId]
            .GetAsync()
            .ConfigureAwait(false);

        return $"{item.WebUrl}?web=1";
    }

    public async Task<FileDownload> GetStreamAsync(string driveId, string fileId, CancellationToken cancellationToken)
    {
        // The select list asks for the pre-authenticated download URL annotation, which the SDK
        // places in AdditionalData instead of in a typed property.
        var fileInfo = await this.GraphClient.Drives[driveId].Items[fileId]
            .GetAsync(rc => rc.QueryParameters.Select = "WebDavUrl,WebUrl,CTag,File,Size,Content,content.downloadUrl,@microsoft.graph.downloadUrl".Split(','))
            .ConfigureAwait(false);
        // A missing download URL is only logged here.
        if (!fileInfo.AdditionalData.TryGetValue("@microsoft.graph.downloadUrl", out var downloadToken))
        {
            this._logger.LogInformation(
                "GetStreamAsync: the file does not contain a 'downloadUrl': DriveId: {driveId} FileId: {fileId}.",
                driveId,
                fileId);
        }

        string? downloadUrl = null;
        // Depending on how the SDK deserialized it, the annotation may be a JsonElement or a
        // string; both are turned into the URL text.
        if (downloadToken is JsonElement downloadElement)
        {
            downloadUrl = downloadElement.GetString();
        }
        else if (downloadToken is string string_downloadUrl)
        {
            downloadUrl = string_downloadUrl;
        }
        else
        {
            downloadUrl = downloadToken!.ToString();
        }
        using var requestDownload = new HttpRequestMessage(HttpMethod.Get, downloadUrl);
        // The download URL is requested with a plain HttpClient, without the Graph bearer token.
        using var httpClient = new HttpClient();
        // ResponseHeadersRead returns once the headers arrive, so the body is read as a stream and
        // not buffered first.
        var response = await httpClient.SendAsync(requestDownload, HttpCompletionOption.ResponseHeadersRead).ConfigureAwait(false);
        response.EnsureSuccessStatusCode();
        var stream = await response.Content.ReadAsStreamAsync(cancellationToken).ConfigureAwait(false);
        // A missing size becomes 0. Both link fields are built from WebDavUrl, one of them with
        // "?web=1" appended.
        return new FileDownload(
            stream,
            fileInfo.Size ?? 0,
            fileInfo.File.Hashes?.QuickXorHash,
            fileInfo.CTag,
            $"{fileInfo.WebDavUrl}?web=1",
            fileInfo.WebDavUrl);
    }

    public async Task<DriveItem> GetDriveItem(string fileAbsoluteUrl)
    {
        // Encodes the URL as a Graph sharing id: Base64 of its UTF-8 bytes with padding removed,
        // "/" changed to "_", "+" changed to "-", and the "u!" prefix added.
        var fileUrl = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(fileAbsoluteUrl));
        var encodedUrl = "u!" + fileUrl.TrimEnd('=').
            Replace('/', '_').
            Replace('+', '-');
        var item = await this.GraphClient.Shares[encodedUrl].DriveItem
            .GetAsync()
            .ConfigureAwait(false);

        return item;
    }

    public async Task<DriveItem> GetDriveItem(string driveId, string itemId)
    {
        var item = await this.GraphClient.Drives[driveId].Items[itemId]
            .GetAsync()
            .ConfigureAwait(false);

        return item;
    }

    /// <summary>
    /// With a tag, the delete is sent with if-match, so Graph removes the item only if its tag
    /// still matches. A 412 response then returns false, and other failures propagate. Without a
    /// tag, the delete is unconditional.
    /// </summary>
    public async Task<bool> DeleteItem(string driveId, string itemId, string? tag)
    {
        var request = this.GraphClient.Drives[driveId].Items[itemId];
        try
        {
            await request.DeleteAsync(rc =>
            {
                if (!string.IsNullOrEmpty(tag))
                    rc.Headers.Add("if-match", tag);
            }).ConfigureAwait(false);
            return true;
        }
        catch (ApiException e) when (e.ResponseStatusCode == (int)System.Net.HttpStatusCode.PreconditionFailed)
        {
            return false;
        }
    }

    public GraphServiceClient GetDaemonAuthenticatedClient()
    {
        IConfidentialClientApplication app;

        // The certificate path is used exactly when ClientSecret is null or empty.
        var isCertificate = string.IsNullOrEmpty(this._config.ClientSecret);
        var clientId = this._config.ClientIdOrDefault;
        if (!isCertificate)
        {
            this._logger.LogInformation(
                "Connect with ClientSecret: Client: {0}, Authority {1}",
                clientId,
                this._config.Authority);
            app = ConfidentialClientApplicationBuilder.Create(clientId)
                .WithClientSecret(this._config.ClientSecret)
                .WithAuthority(new Uri(this._config.Authority))
                .Build();
        }
        else
        {
            this._logger.LogInformation(
                "Connect with Certificate: Client: {0}, Authority {1}, Cert: {2}",
                clientId,
                this._config.Authority,
                this._config.ClientCertificate);
            X509Certificate2 cert = null;
            try
            {
                cert = Helper.GetCert(this._config.ClientCertificate);
                // A certificate that cannot be found stops client creation with an
                // ArgumentException.
                if (cert == null)
                    throw new ArgumentException(
                        "Missing configuration: A valid 'ClientCertificate' is required (found ClientCertificate='" +
                        this._config.ClientCertificate);
                app = ConfidentialClientApplicationBuilder.Create(clientId)
                    .WithCertificate(cert)
                    .WithAuthority(new Uri(this._config.Authority))
                    .Build();
                // After a successful build, the MSAL app keeps using the certificate, so clearing
                // the variable keeps the finally block from disposing it. On any exception before
                // this point, the certificate is disposed.
                cert = null;
            }
            finally
            {
                cert?.Dispose();
            }
        }

        // Captures app, so every request made through the returned client gets its token from this
        // one MSAL instance and its cache.
        async Task AuthenticateRequestAsyncDelegate(RequestInformation requestMessage)
        {
            // Retrieve an access token for Microsoft Graph (gets a fresh token if needed).
            var scopes = new[] { "https://graph.microsoft.com/.default" };
            // Uses the .default scope, so the token carries the application permissions already
            // granted to the app.
            var authResult = await app.AcquireTokenForClient(scopes).ExecuteAsync().ConfigureAwait(false);

            // Add the access token in the Authorization header of the API request.
            requestMessage.Headers.Add("Authorization",
                new AuthenticationHeaderValue("Bearer", authResult.AccessToken).ToString());
        }

        // GraphServiceClient calls the provider before each request, which attaches the
        // Authorization header.
        return new GraphServiceClient(new DelegateAuthenticationProvider(AuthenticateRequestAsyncDelegate));
    }

    /// <summary>
    /// Graph SDK 5 (Kiota) has no DelegateAuthenticationProvider of its own; this one runs the
    /// given delegate on every request, as the v4 provider did.
    /// </summary>
    private sealed class DelegateAuthenticationProvider(Func<RequestInformation, Task> authenticateRequest) : IAuthenticationProvider
    {
        /// <summary>
        /// Only the request is passed to the delegate; the extra authentication context and the
        /// cancellation token are not forwarded.
        /// </summary>
        public Task AuthenticateRequestAsync(RequestInformation request, Dictionary<string, object>? additionalAuthenticationContext = null, CancellationToken cancellationToken = default)
            => authenticateRequest(request);
    }

    private ChildrenRequestBuilder GetFolderChildrenRequest(string driveId, string itemId)
    {
        return this.GraphClient.Drives[driveId].Items[itemId].Children;
    }

    /// <summary>
    /// Selects the folder facet, which ListFolder uses to tell folders from files, along with the
    /// fields copied into DriveItemFolder.
    /// </summary>
    private static void GetFolderChildrenSelect(RequestConfiguration<ChildrenRequestBuilder.ChildrenRequestBuilderGetQueryParameters> request)
    {
        request.QueryParameters.Select = "childCount,name,LastModifiedDateTime,folder,id,etag,ctag,parentReference".Split(',');
    }

    /// <summary>
    /// Builds the delta URL by hand. For example, resourcePath "/drives/d/root" with token "t"
    /// gives BaseUrl + "/drives/d/root/microsoft.graph.delta?token=t&amp;$select=" followed by the
    /// escaped select value. Only values are escaped, so "$select" stays literal.
    /// </summary>
    private DeltaRequestBuilder GetDeltaRequest(string resourcePath, List<KeyValuePair<string, string>> queryOptions)
    {
        // Adds to the caller's list, so each list must be passed here only once.
        queryOptions.Add(new KeyValuePair<string, string>("$select", "*,webDavUrl"));
        var request =
            new DeltaRequestBuilder(
                this.GraphClient.RequestAdapter.BaseUrl + resourcePath + "/microsoft.graph.delta?" +
                string.Join("&", queryOptions.Select(q => q.Key + "=" + Uri.EscapeDataString(q.Value))),
                this.GraphClient.RequestAdapter);

        return request;
    }

    /// <summary>
    /// Serves as the request configuration callback for every delta page request in FindChanges.
    /// </summary>
    private static void AddPreferDeltaHeader<T>(RequestConfiguration<T> request)
        where T : class, new()
    {
        var header = GetPreferDeltaHeader();
        request.Headers.Add(header.Key, header.Value);
    }

    /// <summary>
    /// Internal and static, so other code in the assembly can send the same preferences. They ask
    /// the delta API to report removed items as deleted, to traverse permission gaps, and to
    /// include sharing changes with hierarchical sharing.
    /// </summary>
    internal static KeyValuePair<string, string> GetPreferDeltaHeader()
    {
        return new KeyValuePair<string, string>(
            "Prefer",
            "deltashowremovedasdeleted,deltatraversepermissiongaps,deltashowsharingchanges,hierarchicalsharing");
    }
}
