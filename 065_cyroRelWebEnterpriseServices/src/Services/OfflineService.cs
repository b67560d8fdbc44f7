/*
 * Keeps a per-user list of offline items inside the client settings read from and saved through
 * the provider, with every list operation gated by the Offline feature toggle. Adding or deleting
 * an item reads the settings, changes the OfflineItems list, saves the settings back and then
 * sends a server event through notifyClients. Listing enriches each stored entry with a document
 * flag, a breadcrumb and the latest modification date, which getLatestItemUpdateSince finds with a
 * one-hit global search sorted newest first. GetPublicItemsToPrecache is not gated by the toggle;
 * it walks fixed content-root folders and turns physical file paths into web paths under the
 * configured basename. Items are matched by URI with ordinal case-insensitive comparison
 * throughout.
 */
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Microsoft.FeatureManagement;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.Web.EnterpriseServices.Services
{
    /// <inheritdoc cref="IOfflineService" />
    public class OfflineService : IOfflineService
    {
        /// <summary>
        /// Shared by all instances; entries are tagged with the OfflineService source context.
        /// </summary>
        private static readonly ILogger logger = Log.ForContext<OfflineService>();

        /// <summary>
        /// Paths are relative to the content root and are walked recursively, so files in nested
        /// subfolders are included too.
        /// </summary>
        protected static readonly string[] PublicFoldersToPrecache = ["__map/indoor-raster", "__map/leaflet-raster", "__map/lib", "custom"];

        private readonly IHostEnvironment hostingEnvironment;
        private readonly IProvider provider;
        private readonly IConfigService configService;
        private readonly IFeatureManager featureManager;
        private readonly IUserResolverService userResolverService;
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly INotificationService notificationService;
        private readonly Secure.DI.ISecureParamsHandler secureParamsHandler;

        /// <inheritdoc ctorDoc="{beg}{end}">
        /// <exception cref="ArgumentNullException"/>
        /// </inheritdoc>
        public OfflineService(IHostEnvironment hostingEnvironment,
            IConfigService configService,
            IFeatureManager featureManager,
            IProvider provider,
            IHttpContextAccessor httpContextAccessor,
            INotificationService notificationService,
            IUserResolverService userResolverService,
            Secure.DI.ISecureParamsHandler secureParamsHandler)
        {
            // The first five dependencies are required here; the last three are stored as given
            // and are only used by notifyClients, which the add and delete paths reach after
            // saving.
            this.hostingEnvironment = hostingEnvironment ?? throw new ArgumentNullException(nameof(hostingEnvironment));
            this.configService = configService ?? throw new ArgumentNullException(nameof(configService));
            this.featureManager = featureManager ?? throw new ArgumentNullException(nameof(featureManager));
            this.provider = provider ?? throw new ArgumentNullException(nameof(provider));
            this.userResolverService = userResolverService ?? throw new ArgumentNullException(nameof(userResolverService));
            this.httpContextAccessor = httpContextAccessor;
            this.notificationService = notificationService;
            this.secureParamsHandler = secureParamsHandler;
        }

        #region interface IOfflineService

        /// <inheritdoc/>
        public async Task<bool> IsOfflineItem(string itemUri, CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method} for {itemUri} ", nameof(IsOfflineItem), itemUri);

            // With the toggle off the answer is false whatever the stored settings contain.
            if (!await featureManager.IsEnabledAsync(FeatureToggle.Offline.ToString()))
                return false;

            var clientSettings = await provider.GetClientSettings(userResolverService.User);

            // A null list gives false through the null-coalescing fallback, and the comparison
            // ignores case, so "Abc" matches a stored "ABC".
            return clientSettings.OfflineItems?.Exists(o => o.ItemUri.Equals(itemUri, StringComparison.OrdinalIgnoreCase)) ?? false;
        }

        /// <inheritdoc/>
        public async Task<Guid?> AddOfflineItem(string itemUri, CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method} for {itemUri}", nameof(AddOfflineItem), itemUri);

            // A disabled toggle or a blank URI returns null before any settings are read, saved or
            // notified.
            if (!await featureManager.IsEnabledAsync(FeatureToggle.Offline.ToString()) ||
                string.IsNullOrWhiteSpace(itemUri))
                return null;

            var clientSettings = await provider.GetClientSettings(userResolverService.User);
            // check existing offline items first
            if (clientSettings.OfflineItems == null)
            {
                // A missing list is created empty so the Add below can run; it is persisted
                // together with the new entry by the save further down.
                clientSettings.OfflineItems = [];
            }
            else
            {
                // Duplicate guard: a case-insensitive match returns the existing ID without saving
                // or notifying, so repeating the same add yields the same ID.
                var existingOfflineItem = clientSettings.OfflineItems.FirstOrDefault(o => o.ItemUri.Equals(itemUri, StringComparison.OrdinalIgnoreCase));
                if (existingOfflineItem != null)
                    return existingOfflineItem.ID;
            }
            // add offline item to user settings
            var newOfflineItemId = Guid.NewGuid();
            clientSettings.OfflineItems.Add(new OfflineItem
            {
                ID = newOfflineItemId,
                ItemUri = itemUri
            });
            // Settings are saved before clients are notified; if the save throws, no event is
            // sent.
            await provider.SaveClientSettings(userResolverService.User, clientSettings);

            await notifyClients(itemUri, ServerEventActionType.add);

            return newOfflineItemId;
        }

        /// <inheritdoc/>
        public async Task<bool> DeleteOfflineItem(string itemUri, CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method} for {itemUri}", nameof(DeleteOfflineItem), itemUri);

            // A disabled toggle returns false, whereas a missing item below counts as success.
            if (!await featureManager.IsEnabledAsync(FeatureToggle.Offline.ToString()))
                return false;

            var clientSettings = await provider.GetClientSettings(userResolverService.User);
            var offlineItem = clientSettings.OfflineItems?.FirstOrDefault(o => o.ItemUri.Equals(itemUri, StringComparison.OrdinalIgnoreCase));
            // An item that is absent, or a list that is null, returns true without saving or
            // notifying, so deleting twice is harmless.
            if (offlineItem == null)
                return true;

            // Only the first case-insensitive match is removed.
            clientSettings.OfflineItems.Remove(offlineItem);
            await provider.SaveClientSettings(userResolverService.User, clientSettings);

            await notifyClients(itemUri, ServerEventActionType.delete);

            return true;
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<OfflineItemDTO>> GetOfflineItems(CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method}", nameof(GetOfflineItems));

            // Both a disabled toggle and a missing list return null rather than an empty sequence.
            if (!await featureManager.IsEnabledAsync(FeatureToggle.Offline.ToString()))
                return null;

            var clientSettings = await provider.GetClientSettings(userResolverService.User);
            if (clientSettings.OfflineItems == null)
                return null;

            var values = new List<OfflineItemDTO>();
            // Entries with a blank URI are skipped; ToArray takes a snapshot before the awaits
            // inside the loop.
            foreach (var item in clientSettings.OfflineItems.Where(i => !string.IsNullOrWhiteSpace(i.ItemUri)).ToArray())
            {
                // Each entry is built inside its own try, so an entry whose lookups throw is
                // logged and left out while the rest are still returned.
                try
                {
                    // The three provider lookups run one after another per entry; LastUpdate is
                    // the newest modification found with no since filter, converted to local time,
                    // or null when the search returns nothing.
                    values.Add(new()
                    {
                        Id = item.ID.ToString(),
                        ItemUri = item.ItemUri,
                        IsDoc = await provider.U.IsDoc(item.ItemUri),
                        Breadcrumb = await provider.GetFolderBreadcrumb(userResolverService.User, item.ItemUri),
                        LastUpdate = (await getLatestItemUpdateSince(item.ItemUri))?.ToLocalTime()
                    });
                }
                catch (Exception ex)
                {
                    logger.LogError(LoggingEvents.OfflineItemsListing, ex, "While retrieving info about offlineItem {offlineId}", item.ID);
                }
            }

            return values;
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<string>> GetPublicItemsToPrecache(CancellationToken cancellationToken = default)
        {
            logger.LogMethodTrace("{method}", nameof(GetPublicItemsToPrecache));

            var values = new List<string>();
            // Cancellation is checked only between top-level folders, not inside the recursive
            // walk.
            foreach (var folder in PublicFoldersToPrecache)
            {
                cancellationToken.ThrowIfCancellationRequested();

                values.AddRange(await enumerateFiles(folder));
            }
            return values;
        }

        #endregion interface IOfflineService

        /// <returns>path relative to website basedir</returns>
        private async Task<IEnumerable<string>> enumerateFiles(string relPath)
        {
            var values = new List<string>();
            // Returned paths follow the order the file provider yields entries, with each
            // subfolder's files inserted where the subfolder appears.
            var files = hostingEnvironment.ContentRootFileProvider.GetDirectoryContents(relPath);
            foreach (var file in files)
            {
                if (file.IsDirectory)
                {
                    values.AddRange(await enumerateFiles(Path.Combine(relPath, file.Name)));
                }
                else
                {
                    values.Add(file.PhysicalPath
                        .Replace(hostingEnvironment.ContentRootPath, configService.WebHostConfig.Basename, StringComparison.Ordinal)
                        .Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) // convert to web URL style
                    );
                }
            }
            return values;
        }

        /// <summary>
        /// Gets the most recent update of any elements and documents including subfolders non-recursively since timestamp passed.
        /// </summary>
        protected async Task<DateTime?> getLatestItemUpdateSince(string itemUri, DateTime? since = default)
        {
            logger.LogMethodTrace("{method} for {itemUri} since {since}", nameof(getLatestItemUpdateSince), itemUri, since);

            var iu = new ItemURI(itemUri);
            // When the URI carries an Eid, the search runs on the same URI with the Eid cleared
            // and is narrowed further down to elements whose itemUri ends with that Eid's path
            // format.
            var hasEid = iu.HasEid;
            if (hasEid)
            {
                // we're looking only for child PE elements, even for maps we're actually interested only in data
                itemUri = (string)new ItemURI((string)iu) { Eid = null };
            }

            // build the query, must be global to see all elements or docs even if we already have some folders offline
            var sq = new SearchQuery
            {
                Scope = SearchScope.Global,
                CurrentItemUri = itemUri,
                DelStatus = DeletedStatus.DeletedNotSet, // no use for searching deleted now
                Page = 0,
                PageSize = 1 // only the first item is actually used
            };
            // Only a supplied since adds a lower bound on Geaendert_am; GetOfflineItems never
            // passes one, so its search has no date bound.
            if (since.HasValue)
            {
                sq.AddSearchParam(new()
                {
                    CommonName = "Geaendert_am",
                    Occurance = SearchOccurance.Must,
                    Operator = SearchOperator.Greater,
                    ValType = Nornenia.Unify.Common.Search.ValueType.DateTime,
                    NodeType = SearchNodeType.Object,
                    Values = since // same kind of restriction as in GetChangedItems
                });
            }
            // Descending order combined with a page size of 1 makes the single returned hit the
            // most recently changed one.
            sq.Sorting =
            [
                new SearchSort
                {
                    CommonName = "Geaendert_am",
                    Direction = System.ComponentModel.ListSortDirection.Descending,
                    FieldType = TypeEnum.DateTime,
                    NodeType = SearchNodeType.Object
                }
            ];
            // Restricts hits to elements and uses a trailing-wildcard match on itemUri.
            if (hasEid)
            {
                // we want elements here
                sq.AddSearchParam(SearchParam.CreateItemTypeParam(ItemType.Element));

                // data elements hit only if name ends in data UUID, cannot hit map or feature elements/background elements
                sq.AddSearchParam(new()
                {
                    CommonName = "itemUri",
                    NodeType = SearchNodeType.Object,
                    Values = $"*{iu.Eid.PathFormat()}",
                    ValType = Nornenia.Unify.Common.Search.ValueType.String,
                    Occurance = SearchOccurance.Must,
                    Operator = SearchOperator.Equal
                });
            }

            var result = await provider.GetSearchCount(userResolverService.User, sq);
            // The result is the modified-date extra field of the first hit, whether it is a
            // document or an element field; no hits, or no such field, give null.
            return (result != null &&
                result.TotalCount > 0 &&
                result.Items.Count > 0)
                ? (DateTime?)result.Items.First()
                    .ExtraFields.FirstOrDefault(ef => ef.DocumentField == DocumentField.ModifiedDate ||
                                                      ef.ElementField == ElementField.ModifiedDate)?.Value
                : null;
        }

        private async Task notifyClients(string itemUri, ServerEventActionType actionType)
        {
            // For a document the folder is its parent URI; for anything else GetFolderItemUri
            // derives it.
            var folderItemUri = await provider.U.IsDoc(itemUri)
                ? itemUri.GetParentItemUri()
                : itemUri.GetFolderItemUri();

            // The event carries the current user's ID together with the item and folder URIs, each
            // passed through SecureItemUri with the current HttpContext and secureParamsHandler.
            var serverEvent = new ServerEventMessageDTO
            {
                Item = ServerEventItemType.offline,
                Action = actionType,
                Data = new ServerEventItemUriDataDTO(
                    (await provider.U.GetCurrentUser()).ID,
                    httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri),
                    httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, folderItemUri)
                    )
            };

            await notificationService.SendAsync(serverEvent);
        }
    }
}
