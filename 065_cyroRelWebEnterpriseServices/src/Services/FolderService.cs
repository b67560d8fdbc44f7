/*
 * Serves the folder side of a web API: it browses folder trees, reads and saves folder forms,
 * creates, deletes, restores, moves and links folders, and lists a folder's documents as grid
 * pages or as a CSV export. Nearly every public method calls the injected provider's hierarchy API
 * (provider.U), checks the OperationResult, and turns a failure into an ApiException or a false
 * return. On success it broadcasts a ServerEventMessageDTO whose item URIs pass through
 * SecureItemUri. Document-list schemas and document field view settings are cached per item URI in
 * the shared memory cache for 15 minutes. When a folder's format enables the ExtraAttributes
 * plugin, create and save first take one named global lock, then resolve EA fields in two rounds
 * around the regular fields.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Json;
using System.Security.Claims;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using System.Threading.Tasks;
using CsvHelper;
using CsvHelper.Configuration;
using Foundatio.Lock;
using cyroRel.API;
using cyroRel.Utils;
using cyroRel.Web.Common.Utils;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;
using cyroRel.Web.Secure.DI;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.FileProviders;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using Serilog;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;

namespace cyroRel.Web.EnterpriseServices.Services
{
    /// <summary>
    /// Keeps no per-request data in fields. The current user, the page size and the HTTP context
    /// are all read through injected services each time they are used, so one instance can serve
    /// calls for whichever user the resolver reports.
    /// </summary>
    public class FolderService : IFolderService
    {
        /// <summary>
        /// A single static logger shared by all instances, tagged with FolderService as its source
        /// context.
        /// </summary>
        private static readonly ILogger logger = Log.ForContext<FolderService>();

        /// <summary>
        /// This is a property, not a cached field, so every read asks the provider for the user's
        /// SearchResultPageSize setting again, falling back to 20. getFolderTreeShallow reads it
        /// several times: for the request, for the page arithmetic after a selected-item jump, and
        /// for the returned PageSize.
        /// </summary>
        private int FT_PAGESIZE => provider.GetUserSetting(User, SettingsName.SearchResultPageSize, 20);

        private readonly ISecureParamsHandler secureParamsHandler;
        private readonly IProvider provider;
        private readonly IMemoryCache memoryCache;
        private readonly IConfigService configService;
        private readonly INotificationService notificationService;
        private readonly IPlugins plugins;
        private readonly IUserResolverService userResolverService;
        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly IPrincipalService principalService;
        private readonly ILocalizationService localizationService;
        private readonly ISidebarItemService sidebarItemService;
        private readonly IArchiveTargetService archiveTargetService;
        private readonly ILockProvider lockProvider;

        /// <summary>
        /// Stores each injected dependency as given, with no null checks and no calls; all work is
        /// deferred to the methods.
        /// </summary>
        public FolderService(ISecureParamsHandler secureParamsHandler, IProvider provider, IConfigService configService,
            IMemoryCache memoryCache, INotificationService notificationService, IPlugins plugins,
            IUserResolverService userResolverService, IHttpContextAccessor httpContextAccessor,
            IPrincipalService principalService, ILocalizationService localizationService, ISidebarItemService sidebarItemService, IArchiveTargetService archiveTargetService,
            ILockProvider lockProvider)
        {
            this.secureParamsHandler = secureParamsHandler;
            this.provider = provider;
            this.configService = configService;
            this.memoryCache = memoryCache;
            this.notificationService = notificationService;
            this.plugins = plugins;
            this.userResolverService = userResolverService;
            this.httpContextAccessor = httpContextAccessor;
            this.principalService = principalService;
            this.localizationService = localizationService;
            this.sidebarItemService = sidebarItemService;
            this.archiveTargetService = archiveTargetService;
            this.lockProvider = lockProvider;
        }

        //NOTE: User can be used in multithreaded/task context
        protected System.Security.Claims.ClaimsPrincipal User => userResolverService.User;

        #region Trees
        /// <summary>
        /// If dto.IsDeep is true and a filter is given, searches the folders below dto.ItemUri whose name matches the filter,
        /// otherwise returns the direct child folders of dto.ItemUri, paginated with dto.PageNum.
        /// </summary>
        public async Task<TreeDTO> GetFolderTree(GetFolderTreeRequestDTO dto, CancellationToken cancellationToken = default)
        {
            // Only dto itself is checked here. dto.ItemUri is used straight away by EndsWith on
            // the next line.
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));
            logger.LogInformation(LoggingEvents.HttpGet, "SearchFolderTree {itemUri}", dto.ItemUri);

            // A URI ending in "@path=" is a site root and is always browsable. Because ||
            // short-circuits, isBrowseAllowed and its settings lookup run only for other URIs.
            var browseElementsEnabled = dto.ItemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase) ||
                    await isBrowseAllowed(dto.ItemUri);
            // When browsing is refused, only IsRoot and IsBrowsable=false are filled. Items,
            // TotalCount and paging stay at their defaults, and no provider listing call is made.
            if (!browseElementsEnabled)
            {
                return new TreeDTO
                {
                    IsRoot = dto.ItemUri.IsRootUri(),
                    IsBrowsable = false
                };
            }
            // The deep search needs both IsDeep and a non-blank filter. IsDeep with an empty or
            // whitespace filter falls through to the shallow listing. The shallow listing tests
            // only IsNullOrEmpty, so a filter of "  " still becomes a Name Contains filter '%  %'
            // there.
            if (dto.IsDeep && !string.IsNullOrWhiteSpace(dto.Filter))
                return await getFolderTreeDeep(dto.ItemUri, dto.Filter, dto.PageNum, cancellationToken);
            else
                return await getFolderTreeShallow(dto.ItemUri, dto.Filter, dto.PageNum, dto.SelectedItem, cancellationToken);
        }

        /// <summary>
        /// The id of a disabled breadcrumb item should not navigate to a folder
        /// </summary>
        protected string getFolderId(string itemUri)
        {
            // Special URLs are returned unchanged as their own id, with no parsing.
            if (itemUri.IsSpecialUrl())
                return itemUri;

            // Links are resolved to their target first, so a folder and a link to it yield the
            // same id. getFolderTreeDeep relies on this when it groups hits by Id to drop
            // duplicates.
            var itemURI = new ItemURI(itemUri).GetLinkedItemUri();
            // The id is the resolved item's Level in text form. Outside a share, that text is the
            // whole id.
            var level = itemURI.Level.ToString();
            if (!itemURI.IsShare)
                return level;

            // Inside a share, the share id is appended after '@'. For example, a level printing as
            // 12 in share 3 gives "12@3", which getSelectedItem later splits on the same '@'.
            return $"{level}@{itemURI.ShareId}";
        }

        /// <summary>
        /// Get deep tree from search result
        /// </summary>
        private async Task<TreeDTO> getFolderTreeDeep(string itemUri, string filter, int pageNum, CancellationToken cancellationToken)
        {
            // Make the provider browse to shared files
            if (itemUri.IsSharedSiteUri())
            {
                // Searching from the shared-site URI itself is replaced by searching from the
                // ItemUri of the site item whose type is SharedSites. List.Find yields null when
                // no such site exists, and reading ItemUri on it then throws.
                var siteItems = provider.U.GetSiteItemsSync();
                itemUri = siteItems.Find(site => site.SiteType == HierarchySiteType.SharedSites).ItemUri;
            }

            // Site roots ending in "@path=" are searched across their whole branch
            // (CurrentBranch); every other folder is searched at CurrentNode scope. Only active
            // items are included, sorted by name ascending, with Page and PageSize taken from the
            // request and the user's page-size setting. Both search parameters are Must, so a hit
            // needs a matching name and must also have item type Folder.
            var searchQuery = new SearchQuery
            {
                CurrentItemUri = itemUri,
                Page = pageNum,
                PageSize = FT_PAGESIZE,
                Scope = (itemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase)) ?
                    SearchScope.CurrentBranch : SearchScope.CurrentNode,
                SiteType = HierarchySiteType.NotSet,
                AdvancedSearchText = false,
                DelStatus = DeletedStatus.Active,
                Sorting = new List<SearchSort>
                {
                    new SearchSort
                    {
                        CommonName = nameof(DocListHeaderField.Name),
                        Direction = ListSortDirection.Ascending,
                        FieldType = TypeEnum.String,
                        NodeType = SearchNodeType.Element
                    }
                },
                Parameters = new List<SearchParam>
                {
                    new SearchParam()
                    {
                        // The filter is wrapped in '*' on both sides, so "rep" becomes "*rep*" and
                        // matches the text anywhere in the name. The shallow listing uses '%' for
                        // the same purpose because it goes through a different API.
                        CommonName = nameof(DocListHeaderField.Name),
                        Occurance = SearchOccurance.Must,
                        Operator = SearchOperator.Wildcard,
                        ValType = Nornenia.Unify.Common.Search.ValueType.String,
                        Values = "*" + filter + "*", // FTS search does not support searching from the beginning of the string, sorry.
                        NodeType = SearchNodeType.Element
                    },
                    new SearchParam()
                    {
                        CommonName = "ItemType",
                        Occurance = SearchOccurance.Must,
                        Operator = SearchOperator.Equal,
                        ValType = Nornenia.Unify.Common.Search.ValueType.ItemType,
                        Values = Nornenia.Unify.Common.Search.ItemType.Folder
                    }
                }
            };

            // Only an explicit Failure throws. Any other result is read through result.Result
            // without a null check. No cancellation token is passed, so the search always runs to
            // completion.
            var result = await provider.U.Search_FreeTextAsync(searchQuery);
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException(LoggingEvents.Search, result.Exception, "Could not SearchFolderTree");

            // The logged limit is the requested PageSize, not the number of rows actually
            // returned, which can be smaller on the last page or after deduplication.
            logger.LogInformation(LoggingEvents.Search, "SearchFolderTree found {TotalCount} items in {TotalTime}ms (returning only {LimitCount} rows)",
                result.Result.TotalCount,
                result.Result.TotalTime,
                searchQuery.PageSize);

            // Cancellation is observed only after the search has finished, which skips the mapping
            // and response building.
            cancellationToken.ThrowIfCancellationRequested();

            // Each hit becomes a tree item with its breadcrumb. A missing element type maps to the
            // enum's default through "?? default". GroupBy on Id then keeps the first hit per id,
            // so a folder and links to it collapse into one entry without TotalCount being
            // lowered. The query is lazy: getFolderId and SecureItemUri run only when Items is
            // enumerated, for example during serialization.
            IEnumerable<TreeItemDTO> nodes = result.Result.Items
                .Select(t => new TreeItemDTO
                {
                    Id = getFolderId(t.ItemUri),
                    WebDavName = t.Title,
                    ElementType = t.ElementType.ToDto() ?? default,
                    ItemUri = httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, t.ItemUri),
                    Bc = t.Breadcrumb
                }).GroupBy(t => t.Id).Select(t => t.First());

            // Totals above 10000 are reported as 10000. For example, 25000 hits report 10000,
            // which at a page size of 20 gives the client at most 500 pages.
            var totalCount = result.Result.TotalCount > 10000 ? 10000 : result.Result.TotalCount;

            return new TreeDTO
            {
                IsRoot = false,
                IsBrowsable = true,
                TotalCount = totalCount,
                Items = nodes,
                Page = pageNum,
                PageSize = FT_PAGESIZE
            };
        }

        /// <summary>
        /// Reduces a selected-item id to the part that fits the parent URI. An id without '@' is
        /// returned as is. Otherwise it is split at the first '@' only: "12@3" gives "12" under
        /// ordinary URIs and "3" under the shared-site URI. The caller passes only non-empty
        /// values.
        /// </summary>
        private static string getSelectedItem(string selectedItem, string itemUri)
        {
            if (!selectedItem.Contains('@', StringComparison.OrdinalIgnoreCase))
                return selectedItem;

            var split = selectedItem.Split('@', 2);

            if (!itemUri.IsSharedSiteUri())
                return split[0];

            return split[1];
        }

        /// <summary>
        /// Lists the direct children of itemUri one page at a time through TreeItem_GetChildsAsync.
        /// On page 0 it also computes the total, and when selectedItem is given it jumps to the
        /// page that contains that item. The count is taken before the jump, so a jump from page 0
        /// still returns the real total.
        /// </summary>
        private async Task<TreeDTO> getFolderTreeShallow(string itemUri, string? filter, int pageNum, string? selectedItem = null, CancellationToken cancellationToken = default)
        {
            // Logged under the name GetFolderTree, while the deep path logs under
            // SearchFolderTree, so the two paths can be told apart in the logs.
            logger.LogInformation(LoggingEvents.HttpGet, "GetFolderTree {itemUri}", itemUri);

            var pageRequest = new DocListPageRequest
            {
                PageSize = FT_PAGESIZE,
                Uri = itemUri,
                RequestedIndex = pageNum,
                Filter = string.IsNullOrEmpty(filter)
                    ? null
                    : new List<DocListFilter>
                    {
                        new()
                        {
                            // With a non-empty filter, the request carries a single Name Contains
                            // filter with '%' on both sides. With a null or empty filter, Filter
                            // is null rather than an empty list, so no filtering is applied.
                            PropertyName = "Name",
                            Operator = DocListFilterOperator.Contains,
                            Value = '%' + filter + '%'
                        }
                    }
            };

            // Runs while pageNum is still the requested page. getTotalCount returns 0 for any page
            // after the first, so only the first request of a listing carries a real total.
            var totalCount = await getTotalCount(pageNum, pageRequest);

            // The selected-item jump is attempted only on the first request of a listing. Later
            // page requests keep the page number the client asked for.
            if (!string.IsNullOrEmpty(selectedItem) && pageNum == 0)
            {
                HierarchyProviderResult<int>? index = null;
                // Any exception during the position lookup is swallowed by the empty catch below.
                // pageNum then stays 0 and the first page is returned as if no item had been
                // selected.
                try
                {
                    selectedItem = getSelectedItem(selectedItem, itemUri);
                    // Builds the child URI from the parent URI and the selected id. Nothing is
                    // inserted when the parent ends with '=', "@" is inserted for special URLs,
                    // and "\," otherwise. For example, parent "abc" and id "12" give "abc\,12".
                    string itemUriCopy = itemUri.EndsWith('=') ? string.Empty : itemUri.IsSpecialUrl() ? "@" : "\\,";
                    var s = $"{itemUri}{itemUriCopy}{selectedItem}";

                    // The position is looked up with the same page request, including its name
                    // filter, so it is the item's position within the filtered list that will be
                    // paged.
                    index = await provider.U.ElementList(0).GetPositionForSelectAsync(pageRequest, s);

                    if (index.OperationResult == HierarchyProviderOperationResult.Success)
                    {
                        // The position is treated as 1-based. With a page size of 20, positions 1
                        // to 20 land on page 0, and position 45 gives (45-1)/20 = 2, the third
                        // page. A position of 0 gives -1/20, which integer division truncates to
                        // 0.
                        pageNum = (index.Result - 1) / FT_PAGESIZE;
                        pageRequest.RequestedIndex = pageNum;
                    }
                }
                catch { }
            }

            // Fetches the page using RequestedIndex, which the jump above may have changed.
            var result = await provider.U.TreeItem_GetChildsAsync(pageRequest);

            // Failure throws; otherwise result.Result is enumerated later without a null check.
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException(LoggingEvents.HttpGet, result.Exception, "Could not GetFolderTree {itemUri}", itemUri);

            // Cancellation is observed only after the children have been fetched.
            cancellationToken.ThrowIfCancellationRequested();

            // Page reports the page actually returned, which after a jump differs from the
            // requested 0. Items is a lazy projection, and unlike the deep search it carries
            // HasChildren and no breadcrumb.
            return new TreeDTO
            {
                IsRoot = itemUri.IsRootUri(),
                IsBrowsable = true,
                TotalCount = totalCount,
                Page = pageNum,
                PageSize = FT_PAGESIZE,
                Items = result.Result.Select(
                    t => new TreeItemDTO
                    {
                        Id = getFolderId(t.ItemURI),
                        WebDavName = getLocalizedWebDavName(t),
                        HasChildren = t.HasAnyChild,
                        ElementType = t.ElementType.ToDto(),
                        ItemUri = httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, t.ItemURI)
                    }
                )
            };
        }

        /// <summary>
        /// Counts the children that match the page request's filter, the same filter the listing
        /// uses. Page numbers above 0 skip the provider call and return 0.
        /// </summary>
        private async Task<int> getTotalCount(int pageNum, DocListPageRequest pageRequest)
        {
            if (pageNum > 0)
                return 0;

            var itemUri = pageRequest.Uri.ToString();
            var resultCount = await provider.U.ElementList(0).GetCountAsync(pageRequest.Uri.ToString(), pageRequest.Filter);
            if (resultCount.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException("Cannot calculate total count for " + itemUri);

            // The shared-site and recycle-bin URIs add 1 to the provider's count. For example, 7
            // matching children report 8.
            return (itemUri.IsSharedSiteUri() || itemUri.IsRecycleBinUri() ? 1 : 0) + resultCount.Result;
        }

        /// <summary>
        /// Only the exact URIs "shareddocuments" and "recycleddocuments" get a "$folder:" key
        /// instead of their WebDavName. A switch on a string compares ordinally, so other casings
        /// fall to the default.
        /// </summary>
        private string getLocalizedWebDavName(TreeItem treeItem)
        {
            switch (treeItem.ItemURI)
            {
                case "shareddocuments":
                    return "$folder:shareddocuments";
                case "recycleddocuments":
                    return "$folder:recycleddocuments";
                default:
                    return treeItem.WebDavName;
            }
        }

        /// <summary>
        /// Decides whether the tree may expand below itemUri. Home, MailBox and AUSites sites
        /// return true without reading any setting. Every other site type needs
        /// HIERARCHY_EXPAND_LOCK to be visible in the user's settings scoped to this item at folder
        /// level.
        /// </summary>
        private async Task<bool> isBrowseAllowed(string itemUri)
        {
            // Get type of "site" of the item.
            var cascadingSetting = provider.U.GetHierarchySiteType(itemUri);

            // Users can always  browse to mylibrary, mailbox and home
            switch (cascadingSetting)
            {
                case HierarchySiteTypeDTO.Home:
                case HierarchySiteTypeDTO.MailBox:
                case HierarchySiteTypeDTO.AUSites:
                    return true;
            }

            // Other have to have the setting turned on
            var cascadingSettings = await provider.GetScopedSettings(User,
            new[] {
                SettingsName.HIERARCHY_EXPAND_LOCK
            }, itemUri, SettingsLevel.Folder);
            // Returns the IsVisible verdict for the one setting that was requested, as resolved
            // for this URI at folder level.
            return cascadingSettings.IsVisible(SettingsName.HIERARCHY_EXPAND_LOCK);
        }
        #endregion

        #region Folders

        /// <summary>
        /// Removes a folder, or only the link when the URI is the link itself, then notifies
        /// listeners. Both failure paths log and return false with no notification. Success sends a
        /// single delete event that names the URI as passed in and its parent.
        /// </summary>
        public async Task<bool> DeleteFolder(string itemUri, CancellationToken cancellationToken = default)
        {
            var itemURI = new ItemURI(itemUri);
            // For a link, the target folder is left untouched: ItemLink_DeleteAsync receives the
            // target URI and the link's parent, with link type Copy, the same type TransferFolder
            // uses to create links.
            if (itemURI.IsLinkItselve)
            {
                var targetUri = itemURI.GetLinkedItemUri();
                var unlinkResult = await provider.U.ItemLink_DeleteAsync((string)targetUri,
                    itemURI.Parent.ToString(),
                    ItemLinkType.Copy);
                if (unlinkResult.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    logger.LogError(LoggingEvents.Delete,
                        unlinkResult.Exception, "Could not delete folder link {itemUri}", itemUri);
                    return false;
                }
            }
            else
            {
                // A non-link URI is deleted with Element_DeleteAsync.
                var deleteRes = await provider.U.Element_DeleteAsync(itemUri);
                if (deleteRes.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    logger.LogError(LoggingEvents.Delete,
                        deleteRes.Exception, "Could not delete folder {itemUri}", itemUri);
                    return false;
                }
            }

            // For a link, the event refers to the link's own URI and parent, not to the target
            // folder. The user id comes from .Value on GetCurrentUserIdSync.
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = ServerEventActionType.delete,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri),
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri?.GetParentItemUri())
                    )
                });

            return true;
        }

        /// <summary>
        /// Marks the folder for definite deletion and, only on success, sends a delete event. No
        /// cancellation is observed.
        /// </summary>
        public async Task<bool> DeleteFolderDefinite(string itemUri, CancellationToken cancellationToken = default)
        {
            var deleteDefiniteRes = await provider.U.MarkItemForDeleteDefiniteAsync(itemUri);
            if (deleteDefiniteRes.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogError(LoggingEvents.Delete,
                    deleteDefiniteRes.Exception, "Could not mark folder for definite deletion {itemUri}", itemUri);
                return false;
            }

            // The second URI in the event is the literal "recyclebin" rather than the folder's own
            // parent.
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = ServerEventActionType.delete,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri),
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, "recyclebin")
                    )
                });
            return true;
        }

        /// <summary>
        /// Undeletes the folder and, on success, sends two ReStore events. On failure it logs the
        /// whole request object and returns false.
        /// </summary>
        public async Task<bool> RestoreFolder(RestoreItemRequestDTO request, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(request, nameof(request));

            var undeleteResult = await provider.U.DocumentFolder_UnDeleteElementAsync(request.ItemUri);
            if (undeleteResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogError(LoggingEvents.Delete,
                    undeleteResult.Exception, "Could not restore folder {request}", request);
                return false;
            }

            // The first event pairs the restored folder with its original parent, as computed by
            // GetParentItemUri from the folder's URI.
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = ServerEventActionType.ReStore,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, request.ItemUri),
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, request.ItemUri.GetParentItemUri())
                    )
                });

            // Send RecycleDocuments event to update current folder if showing recycle bin
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = ServerEventActionType.ReStore,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, "recyclebin"),
                        null
                    )
                });

            return true;
        }

        public Task<ActivitiesDTO> GetFolderActivities(string itemUri, CancellationToken cancellationToken = default)
        {
            return Task.FromResult(new ActivitiesDTO
            {
                Items = new List<ActivityDTO>(),
                Keep = null,
                Retention = null
            });
        }

        /// <summary>
        /// The sidebar items are awaited first and handed to provider.GetFolderBreadcrumb, together
        /// with whether the request is secure. The token reaches only the sidebar call.
        /// </summary>
        public async Task<BreadcrumbResultDTO> GetFolderBreadcrumb(string itemUri, CancellationToken cancellationToken = default)
        {
            return await provider.GetFolderBreadcrumb(User, itemUri, httpContextAccessor.HttpContext.IsSecure(), await sidebarItemService.GetItems(cancellationToken));
        }

        public async Task<IList<CardItemResultDTO>> GetArchiveTargets(bool offline = false, CancellationToken cancellationToken = default)
        {
            logger.LogInformation(LoggingEvents.HttpPost, "GetArchiveTargets");
            // A plain delegation to archiveTargetService with the offline flag and token; no
            // folder state is involved.
            return await archiveTargetService.GetArchiveTargets(offline, cancellationToken);
        }

        /// <summary>
        /// Loads the format, then creates the folder under the global EA lock when the format uses
        /// the ExtraAttributes plugin, and directly otherwise.
        /// </summary>
        public async Task<NewItemResultDTO> CreateNewFolder(CreateFolderRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            logger.LogInformation(LoggingEvents.HttpPatch, "CreateNewFolder {@dto}", dto);

            // The format is loaded before any lock is taken. It decides both whether locking is
            // needed and how fields are parsed.
            var elementFormat = await provider.U.GetFormat(dto.FormatId);

            // The linked source cancels when the caller cancels or after one minute. Only the lock
            // wait uses innerCts.Token; ExecuteCreateNewFolder gets the original token, so the
            // minute limits waiting for the lock, not the creation work.
            using var innerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken); //TT27121
            innerCts.CancelAfter(TimeSpan.FromMinutes(1));

            try
            {
                // Only formats with the ExtraAttributes plugin are serialized. Other folders are
                // created with no lock, so they can run concurrently. The lock taken on the next
                // line uses the same key as SaveFolderForm, so EA creates and EA saves also
                // exclude each other. In this Foundatio call, the 30 seconds is how long the lock
                // lives if it is never released, and true means it is released when disposed at
                // the end of this block.
                if (ItemFields.TryGetPluginInfo("ExtraAttributes", elementFormat, out _))
                {
                    // Implementing an in-process global lock, because there currently exists no way
                    // to check uniqueness of names on the client side, and the server side uniqueness check uses a global lock too.
                    // This prevents a race condition that would result in folders with duplicate names existing.

                    await using var distributedLock = await lockProvider.AcquireAsync(
                        "lock:global:legacy-ea-statics",
                        TimeSpan.FromSeconds(30), true,
                        innerCts.Token);

                    // A null lock means the wait ended without acquiring it. It is turned into
                    // OperationCanceledException so that the catch below logs it and rethrows it.
                    if (distributedLock is null)
                        throw new OperationCanceledException($"Could not acquire lock for creating folder with ExtraAttributes plugin");

                    // Runs while the lock is still held; the await using releases it when this
                    // block returns or throws.
                    var folder = await ExecuteCreateNewFolder(dto, elementFormat, true, cancellationToken);
                    return folder;
                }
                else
                {
                    var folder = await ExecuteCreateNewFolder(dto, elementFormat, false, cancellationToken);
                    return folder;
                }

            }
            catch (OperationCanceledException)
            {
                // This catch sees every OperationCanceledException from the try block, including
                // ones raised by the caller's token during the create itself. It logs a warning
                // and rethrows the exception unchanged.
                logger.LogWarning("Timed out waiting for lock");
                throw;
            }
        }

        /// <summary>
        /// The order of steps matters. First a user-stamped template is filled from the form, with
        /// the first EA round when hasEA is set. Then the name is made unique, the element is
        /// added, and it is reloaded. The second EA round runs against the stored element, and
        /// finally the add event is sent. The lock, when taken, spans all of these steps.
        /// </summary>
        private async Task<NewItemResultDTO> ExecuteCreateNewFolder(CreateFolderRequestDTO dto, ElementFormat elementFormat, bool hasEA, CancellationToken cancellationToken = default)
        {
            logger.LogTrace("{ns}.{method} creating hierarchyElement", "FolderService", "CreateNewFolder");

            // Starts from a template with an empty name and with creator and modifier set to the
            // current user.
            var hierarchyElement = getHierarchyElementTemplate();
            hierarchyElement.FormatId = dto.FormatId;
            // The element type sent in the DTO is used only when FormatId is 0. With FormatId 5,
            // for example, the format's ElementType wins even if the DTO also sent a type.
            hierarchyElement.ElementType = dto.ElementType.HasValue && dto.FormatId == 0 ?
                dto.ElementType.Value.FromDto() :
                elementFormat.ElementType;

            logger.LogTrace("{ns}.{method} parsing ipFields", "FolderService", "CreateNewFolder");
            // The form values overwrite the template's fields, and the result is cast back with
            // "as". Field parsing happens before the name check, so WebDavName here is the name
            // entered in the form.
            hierarchyElement = (await ItemFields.UpdateIPFields(dto.Values, elementFormat, hierarchyElement, false, cancellationToken)) as HierarchyElement;

            if (hasEA)
            {
                // This step resolves EAstatics that reference static lookups and messing with the regular fields.
                logger.LogTrace("{ns}.{method} update EAFields (first round)", "FolderService", "CreateNewFolder");
                // The first EA round passes false as its last flag; the second round below passes
                // true once the element exists.
                await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, hierarchyElement, false, cancellationToken);
            }

            logger.LogTrace("{ns}.{method} check pathname uniqueness", "FolderService", "CreateNewFolder");

            // Whatever name CheckNameUniqueness returns replaces the entered name. That stored
            // name is what NewItemResultDTO.Name reports back.
            hierarchyElement.WebDavName =
                await provider.U.CheckNameUniqueness(
                    false,
                    dto.ItemUri,
                    hierarchyElement.WebDavName,
                    true,
                    dto.FormatId
                );

            // The first URI in NewItemUris is taken as the new folder, both for the trace log and
            // for the reload below.
            var addResult = await provider.U.Element_AddAsync(hierarchyElement, dto.ItemUri);

            logger.LogTrace("{ns}.{method} retrieving new folder at '{itemUri}'", "FolderService", "CreateNewFolder", addResult.Result.NewItemUris.First());

            // Reloading gives the second EA round and the response the stored element, including
            // its assigned ItemUri.
            hierarchyElement = await provider.U.GetFolder(addResult.Result.NewItemUris.First());

            if (hasEA)
            {
                // The second round of EA fields gets resolved as part of normal form saving below.

                logger.LogTrace("{ns}.{method} update EAFields (second round)", "FolderService", "CreateNewFolder");

                // The second EA round passes true and works on the reloaded element, not on the
                // template.
                await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, hierarchyElement, true, cancellationToken);
            }

            // The add event names the new folder and the parent URI from the request.
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = ServerEventActionType.add,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, hierarchyElement.ItemUri),
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, dto.ItemUri)
                    )
                });

            // The returned URI is secured the same way as the event URI, and Name carries the name
            // after the uniqueness check.
            return new NewItemResultDTO
            {
                Success = true,
                ItemUri = httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, hierarchyElement.ItemUri),
                FormatId = hierarchyElement.FormatId,
                ElementType = hierarchyElement.ElementType.ToDto(),
                Name = hierarchyElement.WebDavName
            };
        }

        /// <summary>
        /// Loads the folder and its format, checks the etag, then saves under the same global EA
        /// lock as CreateNewFolder when the format uses ExtraAttributes.
        /// </summary>
        public async Task<bool> SaveFolderForm(SaveFormRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            logger.LogInformation(LoggingEvents.HttpPost, "SaveFolderForm {@dto}", dto);

            // Both lookups are started before either is awaited, so they run concurrently. WhenAll
            // completes only when both have finished, so reading .Result afterwards does not
            // block.
            var format = provider.U.GetFormat(dto.ItemUri);
            var foldertask = provider.U.GetFolder(dto.ItemUri);
            await Task.WhenAll(format, foldertask);

            var hierarchyElement = foldertask.Result;
            // Compares the folder's current state with dto.Etag, the value GetFolderForm returned
            // from folder.GetEtag(). The check runs before the lock is requested.
            Extensions.HierarchyProviderExtensions.CheckEtag(hierarchyElement, dto.Etag, hierarchyElement.WebDavName);

            var elementFormat = format.Result;
            // The same one-minute bound as in CreateNewFolder; it limits only the wait for the
            // lock.
            using var innerCts = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken); //TT27121
            innerCts.CancelAfter(TimeSpan.FromMinutes(1));

            try
            {
                if (ItemFields.TryGetPluginInfo("ExtraAttributes", elementFormat, out _))
                {
                    // Same lock key and lifetime as CreateNewFolder, so EA saves and EA creates
                    // exclude each other.
                    await using var distributedLock = await lockProvider.AcquireAsync(
                        "lock:global:legacy-ea-statics",
                        TimeSpan.FromSeconds(30), true,
                        innerCts.Token);

                    // A null lock means the wait ended without acquiring it. It becomes
                    // OperationCanceledException so the catch below logs and rethrows it.
                    if (distributedLock is null)
                        throw new OperationCanceledException($"Could not acquire lock for saving folder with ExtraAttributes plugin");

                    return await ExecuteSaveFolderForm(dto, hierarchyElement, elementFormat, true, cancellationToken);
                }
                else
                {
                    return await ExecuteSaveFolderForm(dto, hierarchyElement, elementFormat, false, cancellationToken);
                }
            }
            catch (OperationCanceledException)
            {
                // As in CreateNewFolder, this also fires for cancellations raised while saving,
                // not only while waiting for the lock.
                logger.LogWarning("Timeout while waiting for lock on legacy EA statics");
                throw;
            }
        }

        /// <summary>
        /// Stamps the modifier, applies EA fields (first round), IP fields and EA fields (second
        /// round) in that order, then writes with Element_ModifyAsync. A failed write throws and
        /// sends no event.
        /// </summary>
        private async Task<bool> ExecuteSaveFolderForm(SaveFormRequestDTO dto, HierarchyElement folder, ElementFormat elementFormat, bool hasEa, CancellationToken cancellationToken = default)
        {
            // The modified date comes from DateTime.Now, so it is local server time.
            var user = await provider.U.GetCurrentUser();
            folder.ModifiedDate = DateTime.Now;
            folder.ModifiedId = user.ID;
            folder.ModifiedName = user.DisplayName;

            if (hasEa) // The EA statics must be resolved before the regular fields.
            {
                logger.LogTrace("{ns}.{method} update EAFields (first round)", nameof(FolderService), nameof(SaveFolderForm));
                await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, folder, false, cancellationToken);
            }

            logger.LogTrace("{ns}.{method} updating IP fields '{itemUri}'", nameof(DocumentService), nameof(SaveFolderForm), dto.ItemUri);

            // The IP fields are applied to the folder loaded in SaveFolderForm, so any field not
            // in dto.Values keeps its stored value.
            folder = await ItemFields.UpdateIPFields(dto.Values, elementFormat, folder, false, cancellationToken) as HierarchyElement;

            if (hasEa) // The second round of EA fields gets resolved here along with the other fields.
            {
                logger.LogTrace("{ns}.{method} update EAFields (second round)", nameof(FolderService), nameof(SaveFolderForm));
                await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, folder, true, cancellationToken); ;
            }

            // The modified element is written back in one call after all three field passes.
            var result = await provider.U.Element_ModifyAsync(folder);

            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(LoggingEvents.HttpPost, result.Exception, $"Cannot save {dto.ItemUri}");
            }

            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = ServerEventActionType.modify,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, dto.ItemUri),
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, dto.ItemUri?.GetParentItemUri())
                    )
                });


            return true;
        }

        public async Task<FormResultDTO> GetNewFolderForm(int formatId, CancellationToken cancellationToken = default)
        {
            logger.LogInformation(LoggingEvents.HttpGet, "GetNewFolderForm formatId={format}", formatId);

            var folder = getHierarchyElementTemplate();
            folder.FormatId = formatId;

            // No URI is passed, so getFolderForm skips loading a folder, and the defaults lookup
            // there receives a null item URI.
            return await getFolderForm(null, ElementVisibility.NewClassification, folder, cancellationToken);
        }

        /// <summary>
        /// Builds a one-field form holding only the name of the folder to create from a template.
        /// Its length limit and caption come from the WebDavName settings of the complete default
        /// element format. Its value is the target name the template helper suggests for
        /// templateId.
        /// </summary>
        public async Task<FormResultDTO> GetFolderTemplateForm(string itemUri, string templateId, CancellationToken cancellationToken = default)
        {
            var elementFieldViewSettings = ElementFormat.GetCompleteDefaultElementFormat();
            var nameField = elementFieldViewSettings.ElementFieldViewSettings?.FirstOrDefault(f => f.Field == ElementField.WebDavName);

            cancellationToken.ThrowIfCancellationRequested();

            // The source folder is loaded only so the template helper can work relative to it.
            var sourceFolder = await provider.U.GetFolder(itemUri);
            var r = new FolderTemplatesPluginHelper(provider.U, sourceFolder);

            // FormatId 0 and a single field with Id 0 named "$NAME$" match the name field that
            // GetClassificationFields produces for real formats.
            return new FormResultDTO
            {
                IsDoc = false,
                FormatId = 0,
                Fields = new List<FormFieldDTO>
                {
                    new FormFieldDTO
                    {
                        Id = 0,
                        Name = "$NAME$",
                        Req = true,
                        Ro = false,
                        Max = nameField.MaxLength,
                        Format = "WebDavName",
                        Header = nameField.Caption,
                        Value = await r.GetTemplateTargetFolderName(templateId)
                    }
                }
            };
        }

        /// <summary>
        /// Both dates come from separate DateTime.Now calls, so they can differ by a few ticks. The
        /// creator and modifier are both set to the current user from GetCurrentUserSync.
        /// </summary>
        private HierarchyElement getHierarchyElementTemplate()
        {
            var user = provider.U.GetCurrentUserSync();
            return new HierarchyElement
            {
                WebDavName = string.Empty,
                CreationDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatorId = user.ID,
                CreatorName = user.DisplayName,
                ModifiedId = user.ID,
                ModifiedName = user.DisplayName
            };
        }

        public async Task<FormResultDTO?> GetFolderForm(string itemUri, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            // Uses the edit visibility. Passing no folder makes getFolderForm load it from
            // itemUri.
            return await getFolderForm(itemUri, ElementVisibility.EditClassification, null, cancellationToken);
        }

        /// <summary>
        /// Builds a classification form. It starts from an existing folder loaded by URI, or from
        /// the supplied folder for a new one. The classification fields are built first, then the
        /// ExtraAttributes layout when that plugin is enabled, and visual rules are applied last.
        /// </summary>
        private async Task<FormResultDTO?> getFolderForm(string? itemUri, ElementVisibility visibility, HierarchyElement? folder = null, CancellationToken cancellationToken = default)
        {
            logger.LogInformation(LoggingEvents.HttpGet, "GetFolderForm {itemUri}", itemUri);

            if (folder == null)
            {
                //NOTE: If itemUri points to a special share URL return an empty form
                if (itemUri.IsSpecialUrl() || itemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase))
                    return new FormResultDTO();

                // A null folder becomes a 404 rather than an empty form.
                folder = await provider.U.GetFolder(itemUri);
                if (folder == null)
                    throw new ApiException(LoggingEvents.HttpGet, StatusCodes.Status404NotFound, "Folder not found: " + itemUri);
            }

            // A failed format lookup is also reported as 404, naming the format id.
            var elementFormatResult = await provider.U.ElementFormat_GetByIdAsync(folder.FormatId);
            if (elementFormatResult.OperationResult == HierarchyProviderOperationResult.Failure)
                throw new ApiException(LoggingEvents.HttpGet, StatusCodes.Status404NotFound, $"FormatId {folder.FormatId} not found!");

            var elementFormat = elementFormatResult.Result;
            // A null format with a successful lookup yields a form that carries only the folder
            // name, with no fields.
            if (elementFormat == null)
                return new FormResultDTO
                {
                    Name = folder.WebDavName
                };

            // The Etag returned here is the value that SaveFolderForm later checks through
            // dto.Etag.
            var result = new FormResultDTO
            {
                IsDoc = false,
                FormatId = elementFormat.Id,
                Name = folder.WebDavName,
                Fields = GetClassificationFields(folder, elementFormat, visibility),
                Etag = folder.GetEtag()
            };

            // The defaults are keyed by the item URI without its EID, plus the format id. For a
            // new folder, the URI is null.
            var defaults = configService.GeneralConfig.GetDefaultForItemUriWithoutEid(itemUri, elementFormat.Id);

            cancellationToken.ThrowIfCancellationRequested();

            // Only an enabled plugin named ExtraAttributes counts, compared case-insensitively. If
            // several match, the first is used.
            var eaPlugin = elementFormat.Plugins
               .FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals("ExtraAttributes", StringComparison.OrdinalIgnoreCase));

            if (eaPlugin != null)
            {
                // GetForm receives the number of classification fields built so far, which
                // includes the two system fields added by GetClassificationFields.
                var conversion = new ExtraAttributesConversion(provider.U, eaPlugin, folder, elementFormat, plugins, null, defaults);
                (int labelWidth, string formTitle, string layoutXml, List<FieldDefinitionDTO> attributes) =
                        await conversion.GetForm(result.Fields.Count);

                result.LabelWidth = labelWidth;
                result.FormTitle = formTitle;
                result.LayoutXml = layoutXml;
                result.Attributes = attributes;
            }

            // Runs after the fields and any EA attributes are set on result, with a TokenizerEx
            // that has no UI state and the same defaults.
            VisualRulesExtensions.ApplyVisualRules(result, new TokenizerEx(provider.U, null, false, true), defaults);

            return result;
        }

        /// <summary>
        /// Maps the fields of a format to form fields for one visibility mode. WebDavName is always
        /// included; when it is not visible in this mode, it is marked hidden. Each field gets a
        /// sequential Id. CreatorId and ModifiedId are always appended at the end.
        /// </summary>
        internal List<FormFieldDTO> GetClassificationFields(HierarchyElement folder, ElementFormat elementFormat, ElementVisibility visibility)
        {
            // The view settings are filtered by the visibility flag, with WebDavName let through
            // regardless, and ordered by their Order value.
            var visibleFields = elementFormat.ElementFieldViewSettings
                .Where(f => f.Visibility.HasFlag(visibility) || f.Field == ElementField.WebDavName)
                .OrderBy(f => f.Order)
                .ToList();

            var fields = new List<FormFieldDTO>();
            // rowId numbers every emitted field, the two system fields included. GetForm's field
            // count therefore equals the next free Id.
            int rowId = 0;

            foreach (var field in visibleFields)
            {
                string name = field.CommonName;
                object? value = null;

                var format = field.Format.ToString();
                Dictionary<string, object>? extra = null;

                // An exception while computing the value is logged with its message only. The
                // field is still added with whatever value, format and extra were set before the
                // throw.
                try
                {
                    switch (field.Field)
                    {
                        case ElementField.Image:
                            // Images are read from the IMAGEDATA field and converted with
                            // Base64Image. A null image gives a null value.
                            value = folder[ElementField.IMAGEDATA] != null
                                ? Base64Image.ToString(folder[ElementField.IMAGEDATA].ToString())
                                : null;
                            format = "Image";
                            break;
                        default:
                            // Lookup formats wrap the formatted text in a LookupValue; a null
                            // stored value stays null instead of becoming an empty lookup.
                            if (field.Format is CustomFormats.PLUGINPROCEDURE_LOOKUP or CustomFormats.TEMPLATE_LOOKUP)
                            {
                                value = folder[field.Field] != null
                                       ? new LookupValue
                                       {
                                           T = field.Format.FormattedValue(folder[field.Field], true)
                                       }
                                       : null;
                            }
                            else
                            {
                                value = field.Format.FormattedValue(folder[field.Field], true);
                            }
                            break;
                    }

                    // Text links get a "summary" extra holding the link converted to an attribute
                    // value.
                    if (field.Format == CustomFormats.Text_Link)
                    {
                        extra = new Dictionary<string, object>
                        {
                            { "summary", new[] { ItemFields.TextLinkToAttributeValue(field.Format.FormattedValue(folder[field.Field], true), true, "external-link") } },
                        };
                    }
                }
                catch (Exception ex)
                {
                    // Only the message is logged; the stack trace and the field name are not
                    // included.
                    logger.LogError(ex.Message);
                }

                switch (field.Field)
                {
                    // The name field is always sent as "$NAME$" with format "WebDavName", whatever
                    // its common name.
                    case ElementField.WebDavName: // WebdavName is rendered by IPDocument.Builtin webcomponent
                        name = "$NAME$";
                        format = ElementField.WebDavName.ToString();
                        // The hidden marker replaces any extra set earlier, such as a Text_Link
                        // summary.
                        if (!field.Visibility.HasFlag(visibility))
                        {
                            extra = new Dictionary<string, object>
                            {
                                { "hidden", true }
                            };
                        }
                        break;
                    // ARCHIVINGPOINT and OWNER send their field name as format, replacing the
                    // configured format string.
                    case ElementField.ARCHIVINGPOINT:
                        format = ElementField.ARCHIVINGPOINT.ToString();
                        break;
                    case ElementField.OWNER:
                        format = ElementField.OWNER.ToString();
                        break;
                }

                // A read-only field is never sent as required. A MaxLength of int.MaxValue is sent
                // as 0; for example, 255 stays 255.
                var f = new FormFieldDTO
                {
                    Id = rowId++,
                    Header = field.Caption,
                    Name = name,
                    Ro = field.ReadOnly,
                    Req = !field.ReadOnly && field.IsRequired,
                    Format = format,
                    Value = value,
                    Max = field.MaxLength < int.MaxValue ? field.MaxLength : 0,
                    Extra = extra
                };

                fields.Add(f);
            }

            // Add critical system columns that are not included in the configured columnsettings
            fields.Add(new FormFieldDTO
            {
                Id = rowId++,
                Name = ElementField.CreatorId.ToString(),
                Format = ElementField.CreatorId.ToString(),
                Value = folder.CreatorId
            });

            // CreatorId and ModifiedId are appended after the configured fields with no header or
            // flags. The form therefore always carries both ids, even when the format does not
            // show them.
            fields.Add(new FormFieldDTO
            {
                Id = rowId++,
                Name = ElementField.ModifiedId.ToString(),
                Format = ElementField.ModifiedId.ToString(),
                Value = folder.ModifiedId
            });

            return fields;
        }

        /// <summary>
        /// Returns the document-list schema for itemUri, cached under "schema_" plus the URI for 15
        /// minutes. A failed fetch throws and caches nothing.
        /// </summary>
        private async Task<DocListSchema?> getSchema(string itemUri)
        {
            logger.LogInformation(LoggingEvents.HttpGet, "GetSchema {itemUri}", itemUri);

            // The cached schema object itself is returned, so every caller within the 15 minutes
            // shares the same instance, and its lists are shared with it.
            if (!memoryCache.TryGetValue($"schema_{itemUri}", out DocListSchema? schema))
            {
                var schemaResult = await provider.U.DocList.GetSchemaAsync(itemUri, null);
                if (schemaResult.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    throw new ApiException(LoggingEvents.HttpGet, schemaResult.Exception, "Could not DocList_GetSchema " + itemUri);
                }
                schema = schemaResult.Result;

                // For flat AU sites, "ExtensionIcon" is inserted at index 0 before caching. Cache
                // hits therefore already contain it and never insert it twice. GetFolderDocs
                // starts rows at column 1 for the same reason.
                if (isFlatAU(itemUri))
                {
                    schema.PropertyNames.Insert(0, "ExtensionIcon");
                    schema.PropertyTypes.Insert(0, DocListPropertyType.StringValue);
                }

                // Cache for 15 minutes because schema seldomly changes
                memoryCache.Set($"schema_{itemUri}", schema, TimeSpan.FromMinutes(15));
            }

            return schema;
        }

        /// <summary>
        /// Returns the embedded ExtraAttributes grid for a document when the URI has an EID, and
        /// for a folder otherwise.
        /// </summary>
        public async Task<ExtraAttributesEmbeddedGridDTO?> GetExtraAttributesGrid(ExtraAttributesEmbeddedGridRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            logger.LogInformation(LoggingEvents.HttpGet, "GetExtraAttributesGrid {itemUri}", dto.ItemUri);

            ItemURI itemURI = null;
            try
            {
                // A URI that cannot be parsed becomes an ApiException carrying the parse error,
                // before any provider call.
                itemURI = new ItemURI(dto.ItemUri);
            }
            catch (Exception e)
            {
                throw new ApiException(LoggingEvents.ParseError, e, "Cannot parse: " + dto.ItemUri);
            }

            cancellationToken.ThrowIfCancellationRequested();

            if (itemURI.HasEid)
            {
                return await getExtraAttributesDocumentGrid(dto, itemURI, cancellationToken);
            }

            return await getExtraAttributesFolderGrid(dto, itemURI, cancellationToken);
        }

        /// <summary>
        /// Loads the document's format and, when that format enables ExtraDocumentAttributes,
        /// builds the grid from the document. It returns null when there is no format or no such
        /// plugin.
        /// </summary>
        private async Task<ExtraAttributesEmbeddedGridDTO?> getExtraAttributesDocumentGrid
        (
            ExtraAttributesEmbeddedGridRequestDTO dto,
            ItemURI itemURI,
            CancellationToken cancellationToken
        )
        {
            HierarchyDocument doc = null;

            if (!itemURI.HasEid)
            {
                throw new ApiException($"getExtraAttributesDocumentGrid expects an EID: {itemURI}", LoggingEvents.ParseError, StatusCodes.Status500InternalServerError);
            }

            // The format is resolved from the full URI string, EID included.
            var elementFormat = await provider.U.GetFormat((string)itemURI);
            if (elementFormat == null)
            {
                // Folder does not have an element format (older than 3.20)
                return null;
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Element format ID 0 'Undefined' is a virtual derivation from default fields,
            // and cannot produce EA fields (as they are not part of the default fields)
            if (itemURI.TextEid.Equals("00000000|000|000|0000000000000000000000000", StringComparison.OrdinalIgnoreCase) == false)
            {
                // Runs only when the guard above passes. A failed or null lookup throws, and when
                // the block is skipped, doc stays null and is handed to the conversion as null.
                var docTask =  await provider.U.Document_GetByItemUriAsync((string)itemURI);

                if (docTask.OperationResult == HierarchyProviderOperationResult.Failure)
                    throw new ApiException(LoggingEvents.HttpGet, docTask.Exception, "Document not found: " + itemURI);

                doc = docTask.Result;

                if (doc == null)
                {
                    throw new ApiException(LoggingEvents.HttpGet, StatusCodes.Status404NotFound, "Document not found: " + itemURI);
                }
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Documents use the ExtraDocumentAttributes plugin, not the folders' ExtraAttributes
            // plugin.
            var eaPlugin = elementFormat.Plugins
                .FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals("ExtraDocumentAttributes", StringComparison.OrdinalIgnoreCase));
            if (eaPlugin == null)
            {
                return null;
            }

            cancellationToken.ThrowIfCancellationRequested();

            // The defaults are keyed by the URI without the EID and by the format id, like the
            // folder grid and the folder form.
            var defaults = configService.GeneralConfig.GetDefaultForItemUriWithoutEid((string)itemURI, elementFormat.Id);

            var conversion = new ExtraAttributesConversion(provider.U, eaPlugin, doc, elementFormat, plugins, null, defaults);
            cancellationToken.ThrowIfCancellationRequested();

            return await conversion.GetGridData(dto);
        }

        /// <summary>
        /// Loads the folder and its format concurrently and builds the grid from the folder's
        /// ExtraAttributes plugin. A missing folder throws 404; a missing format or plugin returns
        /// null.
        /// </summary>
        private async Task<ExtraAttributesEmbeddedGridDTO?> getExtraAttributesFolderGrid
        (
            ExtraAttributesEmbeddedGridRequestDTO dto,
            ItemURI itemURI,
            CancellationToken cancellationToken
        )
        {

            // Look at the Format definition which plugins need to be triggered
            var elementFormatTask = provider.U.GetFormat(dto.ItemUri);

            // Get the ElementFormat and base folder for the current Item.
            var folderTask = provider.U.GetFolder(dto.ItemUri);

            await Task.WhenAll(elementFormatTask, folderTask);

            var folder = folderTask.Result;
            // The folder is checked before the format, so a missing folder throws 404 even when
            // the format is also missing.
            if (folder == null)
            {
                throw new ApiException(LoggingEvents.HttpGet, StatusCodes.Status404NotFound, $"Folder not found: {itemURI}");
            }

            var elementFormat = elementFormatTask.Result;
            if (elementFormat == null)
            {
                return null;
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Only an enabled plugin named ExtraAttributes counts, compared case-insensitively;
            // the first match is used.
            var eaPlugin = elementFormat.Plugins
                .FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals("ExtraAttributes", StringComparison.OrdinalIgnoreCase));
            if (eaPlugin == null)
            {
                return null;
            }

            cancellationToken.ThrowIfCancellationRequested();

            var defaults = configService.GeneralConfig.GetDefaultForItemUriWithoutEid((string)itemURI, elementFormat.Id);
            var conversion = new ExtraAttributesConversion(provider.U, eaPlugin, folder, elementFormat, plugins, null, defaults);
            cancellationToken.ThrowIfCancellationRequested();

            return await conversion.GetGridData(dto);
        }

        /// <summary>
        /// Returns the number of documents that match the filters. It returns -2 for any page other
        /// than 0, and -1 when paging is off for the folder's format. In that case GetFolderDocs
        /// returns everything unpaged on page 0, so the client counts the rows itself.
        /// </summary>
        public async Task<int> GetFolderDocsCount(GetFolderDocsRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            logger.LogInformation(LoggingEvents.HttpGet, "GetFolderDocsCount [{@dto}]", dto);

            if (dto.PageNum != 0)
                return -2;

            var schema = await getSchema(dto.ItemUri);
            if (!await isDocListPagingEnabled(dto.ItemUri, schema.FormatId))
                return -1;

            // The filters are converted against the same cached schema as in GetFolderDocs, so the
            // count matches the rows that the listing filters.
            var filter = DocListFilterConversion.ConvertFilters(schema, dto.Filters)?.ToList();
            var countResult = await provider.U.DocList.GetCountAsync(dto.ItemUri, filter);
            if (countResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(LoggingEvents.HttpGet, countResult.Exception, "GetFolderDocsCount " + dto.ItemUri + ", dto: " + dto.ToStringEx());
            }

            return countResult.Result;
        }

        public async Task<DocsResultDTO> GetFolderDocs(GetFolderDocsRequestDTO dto, bool isOfflineSync, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            logger.LogInformation(LoggingEvents.HttpGet, "GetFolderDocs [{@dto}]", dto);

            // dto.Cols is passed through as the same list object. GetFolderDocs may append
            // "ITEMURI" to it, so the caller's DTO changes.
            return await GetFolderDocs(dto.ItemUri, dto.PageNum, dto.Sorts, dto.Filters, dto.Cols, isOfflineSync, cancellationToken);
        }

        /// <summary>
        /// Exports a document list as a CSV stream: a comment line, a header of column captions,
        /// then every row page by page. The page number is set and advanced on the caller's dto, so
        /// afterwards dto.PageNum holds the last page requested.
        /// </summary>
        public async Task<Stream> GetFolderDocsCsv(GetFolderDocsRequestDTO dto, bool isOfflineSync, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            logger.LogInformation(LoggingEvents.HttpGet, "GetFolderDocsCSV [{@dto}]", dto);

            dto.PageNum = 0;
            // Page 0 also builds the column definitions. Later pages return rows without Cols, so
            // the header comes from this first result.
            var docsResult = await GetFolderDocs(dto, isOfflineSync, cancellationToken);

            MemoryStream stream = new MemoryStream();
            // leaveOpen keeps the MemoryStream alive when CsvWriter disposes this writer at the
            // end of the method. The caller owns the returned stream.
            StreamWriter writer = new StreamWriter(stream, Encoding.UTF8, -1, leaveOpen: true);
            // Fields are separated by ';' and numbers are formatted in the current thread's
            // culture.
            using var csv = new CsvWriter(writer, new CsvConfiguration(System.Threading.Thread.CurrentThread.CurrentCulture)
            {
                Delimiter = ";",
                // UTF-8 decode: https://github.com/JoshClose/CsvHelper/issues/1034
                Encoding = Encoding.UTF8
            });

            csv.WriteComment("Exported from cyroRel.Web");
            await csv.NextRecordAsync();

            // Select columns from search page
            var cols = docsResult.Cols;
            // Every caption is quoted. There is one caption per returned column, including
            // hidden-free columns only, since skipped columns never reach Cols.
            foreach (var col in cols)
            {
                csv.WriteField(col.Caption, shouldQuote: true);
            }

            await csv.NextRecordAsync();

            // Reads pages of 100 rows; a short page ends the export. Page 0 may come back unpaged,
            // and a page with more than 100 rows is written whole and ends the export.
            while (docsResult.RowCount > 0)
            {
                // Rows are written in dictionary order, as keyed by their absolute index in
                // GetFolderDocs.
                foreach (DocRowResultDTO row in docsResult.Rows.Values)
                {
                    for (int i = 0; i < row.Count; i++)
                    {
                        // exclude filename from last column and build URL on the server
                        object value = row[i];
                        // The last cell of each row is taken to be the item URI. It is replaced by
                        // an absolute link built from the request's scheme and host.
                        if (i == row.Count - 1)
                        {
                            // Overwrite the decrypted id in the uri with the encrypted id
                            string uri = value.ToString();
                            value = $"{httpContextAccessor.HttpContext.Request.Scheme}://{httpContextAccessor.HttpContext.Request.Host}/doc?";

                            // A secure request gets the encrypted query produced by
                            // EncryptQueryItemUri. Otherwise the fixed scheme prefix is cut off
                            // and the rest is escaped after "uri=", so a space becomes %20.
                            if (httpContextAccessor.HttpContext.IsSecure())
                                value = value + secureParamsHandler.EncryptQueryItemUri(uri);
                            else
                                value = value + "uri=" + Uri.EscapeDataString(uri.Substring("nornenia-item://".Length));
                        }
                        // Values are converted in the current culture, and only values that are
                        // strings are quoted. Rewritten links are strings, so they are always
                        // quoted.
                        csv.WriteField(Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture), value is string);
                    }
                    await csv.NextRecordAsync();
                }

                // Only a full page of exactly 100 rows leads to another request. For example, 250
                // rows are read as 100, 100 and 50, and the loop stops after the 50.
                if (docsResult.RowCount != 100) break;
                dto.PageNum++;

                // After page 10 has been written full, PageNum becomes 11 and the export stops
                // with a marker row. That limits the output to 11 pages, or 1100 rows. The marker
                // repeats its text once per column.
                if (dto.PageNum > 10)
                {
                    logger.LogWarning(LoggingEvents.HttpGetWarning, "Limiting CSV export size.");
                    foreach (var col in cols)
                    {
                        csv.WriteField("!MORE RESULTS AVAILABLE!", true);
                    }
                    await csv.NextRecordAsync();
                    break;
                }

                // The same dto is reused with the incremented page. Pages after 0 return rows
                // only, and they use paged requests.
                docsResult = await GetFolderDocs(dto, isOfflineSync, cancellationToken);
            }

            // Flushes in order, from the CSV buffer to the StreamWriter to the stream. Rewinding
            // to 0 lets the caller read from the start.
            await csv.FlushAsync();
            await writer.FlushAsync(cancellationToken);
            await stream.FlushAsync(cancellationToken);
            stream.Seek(0, SeekOrigin.Begin);
            return stream;
        }

        private bool isFlatAU(string itemUri)
        {
            if (itemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase))
            {
                SiteItem siteNode = provider.U.GetSiteItemsSync().FirstOrDefault(s => s.ItemUri.Equals(itemUri, StringComparison.OrdinalIgnoreCase));
                if (siteNode?.SiteType == HierarchySiteType.AUSites)
                {
                    return true;
                }
            }
            return false;
        }
        private bool isFormatPossible(string itemUri) // Because, for instance, can't get a format for items in the recyclebin, or 'Shared files'.
        {
            if (itemUri.IsRecycleBinUri() || itemUri.IsSharedSiteUri())
            {
                return false;
            }
            if (itemUri.EndsWith("@path=", StringComparison.OrdinalIgnoreCase))
            {
                SiteItem siteNode = provider.U.GetSiteItemsSync().FirstOrDefault(s => s.ItemUri.Equals(itemUri, StringComparison.OrdinalIgnoreCase));
                if (siteNode != null && siteNode.SiteType != HierarchySiteType.AUSites)
                {
                    // All root URL's that point to sites except MyLibrary
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns one page of a folder's document list. Page 0 also builds column definitions,
        /// records the folder as recent, and estimates widths from the data. Negative pages return
        /// columns only. Pages above 0 return rows only. Rows are sized at 100 per page,
        /// independent of the tree page size.
        /// </summary>
        protected async Task<DocsResultDTO> GetFolderDocs(string itemUri, int pageNum = 0,
            IList<DocListSortRequestDTO>? sorts = null, IList<DocListFilterRequestDTO>? filters = null,
            IList<string>? cols = null,
            bool isOfflineSync = false,
            CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(itemUri, nameof(itemUri));

            logger.LogInformation(LoggingEvents.HttpGet, "GetFolderDocs itemUri={itemUri}, pageNum={pageNum}, sorts=[{@sorts}], filters=[{@filters}]", itemUri, pageNum, sorts, filters);

            // Some folders don't have a format.
            // Example of such a case: "My selection", or empty 'Shared files' folder.
            if (isFormatPossible(itemUri) == false)
            {
                // Folders without a format get an empty result, with no columns and no rows,
                // before any schema lookup.
                return new DocsResultDTO();
            }

            // Schema describes how good we can order and filter
            var schema = await getSchema(itemUri);

            // A null schema is tolerated only for "@path=" roots. For other URIs, the code below
            // reads schema.FormatId and schema.PropertyNames.
            if (schema == null && itemUri?.EndsWith("@path=", StringComparison.OrdinalIgnoreCase) == true)
            {
                return new DocsResultDTO();
            }

            cancellationToken.ThrowIfCancellationRequested();

            // Ensure that if we ask the archive-column, this is included in the service method call
            if (cols != null && !cols.Contains("ITEMURI", StringComparer.OrdinalIgnoreCase))
                cols.Add("ITEMURI");

            // cols may already hold "ITEMURI", appended to the caller's own list; the
            // case-insensitive check keeps it from being added twice. The page size below is fixed
            // at 100.
            var filter = DocListFilterConversion.ConvertFilters(schema, filters)?.ToList();

            // Get folder contents with filtered, sorted and subset of requested columns
            var pageRequest = new DocListPageRequest
            {
                PageSize = 100,
                RequestedIndex = pageNum,
                Uri = itemUri,
                Filter = filter,
                Sort = sorts?.Select(s => s.FromDto()).ToList(),
                DesiredProperties = cols?.ToList()
            };

            // Paging is switched off only on page 0 and only when the setting says so; in that
            // case every row arrives in one response. Because && short-circuits, the setting is
            // not read for any other page.
            if (pageNum == 0 && await isDocListPagingEnabled(itemUri, schema.FormatId) == false)
            {
                // Turns paging off, as we get the total row count in the GetFolderDocs DTO
                pageRequest.Paging = false;
            }

            HierarchyProviderResult<List<Dictionary<string, object?>>>? pagewithrows = null;
            // For negative pages there is no provider call; rows is empty, and only the column
            // definitions below are built.
            if (pageNum >= 0)
            {
                pagewithrows = await provider.U.DocList.GetPageWithLinksAsync(pageRequest);
            }

            var rows = pagewithrows?.Result ?? new List<Dictionary<string, object?>>();

            var fieldViewSettings = await getDocumentFieldViewSettings(itemUri);

            cancellationToken.ThrowIfCancellationRequested();

            // Mailbox URIs get MailFieldViewSettings from getDocumentFieldViewSettings, so the
            // type of the first entry decides mail mode for every column and row.
            var isMail = fieldViewSettings.First() is MailFieldViewSettings;

            // RowCount starts at 0 and is set only when rows are read, which is what
            // GetFolderDocsCsv uses to end its loop.
            var result = new DocsResultDTO
            {
                PageSize = pageRequest.PageSize,
                RowCount = 0,
                Cols = new List<IGridColumn>()
            };

            // fvsCache and colWidthFromData are indexed by schema position. The column pass fills
            // them, and the row pass reads them.
            var fvsCache = new DocumentFieldViewSettings[schema.PropertyNames.Count];

            // Check which columns, that do not have an explicit pixel width defined on the server.
            // These column widths we will calculate based on actual data values on the client.
            bool[] colWidthFromData = new bool[schema.PropertyNames.Count];

            // Build col definition
            if (pageNum <= 0)
            {
                // Get name of the folder to add it to the recent list.
                if (!isOfflineSync)
                {
                    // Only page 0 (or a negative page) of a non-offline request adds the folder to
                    // the recent list, using "N/A" when it has no WebDAV name.
                    await addToRecent(itemUri, (await provider.U.GetWebdavName(itemUri)) ?? "N/A");
                }

                // One column is emitted per schema property that passes the cols filter and is not
                // hidden; hidden columns are skipped.
                for (var i = 0; i < schema.PropertyNames.Count; i++)
                {
                    var colName = schema.PropertyNames[i];
                    string colType = schema.PropertyTypes[i].ToString();

                    // With no cols every schema property is a candidate; otherwise the names are
                    // matched case-insensitively.
                    if (
                        cols == null ||
                        cols.Contains(colName, StringComparer.OrdinalIgnoreCase))
                    {
                        var width = 0;
                        var caption = colName;
                        Dictionary<string, object> extra = null;
                        bool isRequired = false;

                        // The status icon and ITEMURI columns skip the settings lookup, keeping
                        // their name as caption and a width of 0.
                        if (!colName.Equals("IconItemStatus", StringComparison.OrdinalIgnoreCase) &&
                            !colName.Equals("ITEMURI", StringComparison.OrdinalIgnoreCase))
                        {
                            // A schema property with no matching setting keeps its name as caption
                            // and uses the name's length as width. "TITLE", for example, gets
                            // width 5, so its width is not derived from data.
                            var col = fieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(colName, StringComparison.OrdinalIgnoreCase));

                            //There can sometimes be properties in the schema, that are not in the list of documentFieldViewSettings,
                            //because they (e.g. external collaborators) don't have access to the field.
                            if (col == null)
                            {
                                // Revert to caption = colName
                                width = colName.Length;
                            }
                            else
                            {
                                // Lookup formats ask the client to render a combo list.
                                if (col.Format is
                                    CustomFormats.PLUGINPROCEDURE_LOOKUP or CustomFormats.TEMPLATE_LOOKUP)
                                {
                                    extra = new Dictionary<string, object>
                                    {
                                        { "format", "List_Combo" }
                                    };
                                }

                                // COMPLETEDBY and SHAREDWITH render as principal lookups,
                                // replacing any lookup extra set just above.
                                if (col is DocumentFieldViewSettings docField and (
                                    { Field: DocumentField.COMPLETEDBY } or
                                    { Field: DocumentField.SHAREDWITH }))
                                {
                                    extra = new Dictionary<string, object>
                                    {
                                        { "format", "Principal_Lookup" }
                                    };
                                }


                                if (!isMail && col is DocumentFieldViewSettings documentFieldViewSettings)
                                {
                                    var docFieldViewSettings = documentFieldViewSettings;
                                    // The setting is cached before the visibility test. A column
                                    // hidden from the grid is then skipped entirely, so it gets no
                                    // column and no width flag, and the row pass also drops its
                                    // values.
                                    fvsCache[i] = docFieldViewSettings;

                                    // Is this column marked as empty?
                                    if (!docFieldViewSettings.Visibility.HasFlag(DocumentVisibility.DocumentGrid))
                                    {
                                        // Skip this column
                                        continue;
                                    }

                                    // External links and file sizes send their field name as
                                    // column type, so the client renders them specially rather
                                    // than by raw property type.
                                    if (docFieldViewSettings.Field is DocumentField.EXTERNALLINK or DocumentField.FileSize)
                                    {
                                        colType = docFieldViewSettings.Field.ToString();
                                    }

                                    // In flat AU sites, the name column is typed as an external
                                    // link.
                                    if (isFlatAU(itemUri) && colName == "WEBDAVNAME")
                                    {
                                        colType = nameof(DocumentField.EXTERNALLINK);
                                    }
                                }

                                if (isMail && col is MailFieldViewSettings mailFieldViewSettings)
                                {
                                    // In mailboxes, the received date column is typed as an
                                    // external link.
                                    if (mailFieldViewSettings.Field == MailField.ReceivedDate)
                                    {
                                        colType = nameof(DocumentField.EXTERNALLINK);
                                    }
                                }

                                // Caption, required flag and width come from the setting. A
                                // configured width of 0 leaves the width to the data.
                                caption = col.Caption;
                                isRequired = col.IsRequired;
                                width = col.ColumnWidth;
                            }
                        }

                        var resultCol = new DocColumnResultDTO
                        {
                            Name = colName,
                            Caption = caption, // col.Caption would work
                            Type = colType,
                            Width = width,
                            CanSort = fieldViewSettings.CanSort(colName),
                            Extra = extra,
                            IsRequired = isRequired
                        };

                        // A width of 0 marks the column for width calculation from the values on
                        // page 0.
                        colWidthFromData[i] = width == 0;
                        result.Cols.Add(resultCol);
                    }
                }
            }

            if (pageNum >= 0)
            {
                // Read failure is checked only here, after the column work, so a failed page still
                // ran the recent-list update on page 0.
                if (pagewithrows.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    throw new ApiException(LoggingEvents.HttpGet, pagewithrows.Exception, "Cannot GetFolderDocs for " + itemUri);
                }

                // Rows are keyed by absolute index. Page 2 fills keys 200 to 299, and an unpaged
                // page 0 fills 0 to n-1.
                var pageIndexOffset = pageNum * 100;
                result.RowCount = rows.Count;

                foreach (var row in rows)
                {
                    cancellationToken.ThrowIfCancellationRequested();

                    var resultRow = new DocRowResultDTO();

                    // Add flatau extension icon to the top
                    var colIndex = isFlatAU(itemUri) ? 1 : 0;

                    // For flat AU sites, both the schema walk and the output position start at 1,
                    // skipping the ExtensionIcon column. Its empty cell is inserted at position 0
                    // after the row is built.
                    for (var i = colIndex; i < schema.PropertyNames.Count; i++)
                    {
                        var colName = schema.PropertyNames[i];
                        if (
                            cols == null ||
                            cols.Contains(colName, StringComparer.OrdinalIgnoreCase))
                        {
                            object resultValue = null;

                            // NOTE: Ignoring DocumentField.NOICONIMGICON, DocumentField.LOCKICON

                            if (colName.Equals("IconItemStatus", StringComparison.OrdinalIgnoreCase))
                            {
                                // A missing status counts as Nothing. The DTO conversion is told
                                // whether the folder is the recycled-documents view.
                                var status = (ItemStatuses)(row.ContainsKey(colName) ? row[colName] : ItemStatuses.Nothing);
                                resultValue = status.ToDto(itemUri.IsRecycledDocumentsUri());
                            }
                            else
                            {
                                // Return "ItemUri" encrypted when the connection is secure
                                if (httpContextAccessor.HttpContext.IsSecure() && colName.Equals("ITEMURI", StringComparison.OrdinalIgnoreCase))
                                {
                                    // On a secure connection the item URI is sent encrypted. On an
                                    // insecure one it falls through to the general branch and is
                                    // sent as plain text.
                                    resultValue = secureParamsHandler.EncryptItemUri(row[colName].ToString());
                                }
                                else
                                {
                                    // Mail columns never have document settings. Other columns
                                    // take the setting cached during the column pass, or look it
                                    // up here and cache it for later rows.
                                    DocumentFieldViewSettings? vr = isMail ? null : fvsCache[i];
                                    if (!isMail && vr == null)
                                    {
                                        var col = fieldViewSettings.FirstOrDefault(f => f.CommonName.Equals(colName, StringComparison.OrdinalIgnoreCase));
                                        if (col != null)
                                        {
                                            vr = col as DocumentFieldViewSettings;
                                        }

                                        if (vr != null)
                                        {
                                            fvsCache[i] = vr;
                                        }
                                    }

                                    // Hidden columns contribute no cell. The continue also skips
                                    // advancing the output position, so the next visible value
                                    // takes this slot.
                                    if (vr != null && !vr.Visibility.HasFlag(DocumentVisibility.DocumentGrid))
                                    {
                                        // No value included for row
                                        continue;
                                    }

                                    if (row.ContainsKey(colName))
                                    {
                                        if (vr != null)
                                        {
                                            // File sizes, text links, principals and other
                                            // formatted fields each go through their own
                                            // converter. Columns without a setting are sent as
                                            // plain strings.
                                            if (vr.Field == DocumentField.FileSize)
                                            {
                                                resultValue = FileSizeConverter.Convert(row[colName]);
                                            }
                                            else if (vr.Format is CustomFormats.Text_Link)
                                            {
                                                resultValue = ItemFields.TextLinkToAttributeValue(vr.Format.FormattedValue(row[colName], true), false, null);
                                            }
                                            else if (vr.Field == DocumentField.COMPLETEDBY || vr.Field == DocumentField.SHAREDWITH)
                                            {
                                                resultValue = PrincipalConverter.Convert(row[colName]?.ToString());
                                            }
                                            else
                                            {
                                                resultValue = vr.Format.FormattedValue(row[colName], true);
                                            }
                                        }
                                        else
                                        {
                                            resultValue = row[colName]?.ToString();
                                        }
                                    }

                                    // Missing and null values become an empty string; a text-link
                                    // column gets an empty link value instead, so its cell type
                                    // stays the same.
                                    if (resultValue == null)
                                    {
                                        resultValue = string.Empty;

                                        if (vr != null && vr.Format == CustomFormats.Text_Link)
                                        {
                                            resultValue = ItemFields.TextLinkToAttributeValue(null, false, null);
                                        }
                                    }
                                }
                            }

                            // Improvement to minimize size of grid when returning dtos over the wire; default width 0 means client
                            // has to do computation to determine width based on actual contents.
                            if (pageNum == 0 && colWidthFromData[colIndex])
                            {
                                // Widths are estimated only from the values on page 0, and only
                                // for columns flagged with a width of 0.
                                result.Cols[colIndex].CalculateWidth(resultValue);
                            }

                            resultRow.Add(resultValue);
                            colIndex++;
                        }
                    }

                    if (isFlatAU(itemUri))
                    {
                        // Add empty cell for the extension icon on the first column
                        resultRow.Insert(0, string.Empty);
                    }

                    // The post-increment gives each row the next absolute index, starting at
                    // pageNum*100.
                    result.Rows[pageIndexOffset++] = resultRow;
                }

            }

            // Visual rules are applied last to the whole result, using a fake UI state and the
            // defaults for this URI and format.
            VisualRulesExtensions.ApplyVisualRules(result, new TokenizerEx(provider.U, new FakeUiState(), false, true), configService.GeneralConfig.GetDefaultForItemUriWithoutEid(itemUri, schema.FormatId));

            return result;
        }

        private int countBits(int value)
        {
            var count = 0;
            while (value != 0)
            {
                count++;
                value &= value - 1;
            }

            return count;
        }

        private async Task<bool> isDocListPagingEnabled(string itemUri, int formatId)
        {
            logger.LogInformation(LoggingEvents.HttpGet, "isDocListPagingEnabled {itemUri} {formatId}", itemUri, formatId);

            // The setting is looked up by the URI's hierarchy id, its original site id and the
            // format id.
            var itemUrl = new ItemURI(itemUri);
            var result = await provider.U.Setting_GetValueAsync(
               SettingsName.DocListPagingEnabled,
               itemUrl.HierarchyID,
               itemUrl.GetSiteIdOriginal(),
               formatId, itemUri
           );

            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                throw new ApiException(LoggingEvents.HttpGet, result.Exception,
                    $"Error while fetching cascading setting {SettingsName.DocListPagingEnabled} for {itemUri}, formatId: {formatId}");
            }

            // The setting value is converted with invariant culture; a null value yields false
            // through Convert.ToBoolean.
            return Convert.ToBoolean(result.Result, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Returns the document field settings for a URI, cached under "fs_" plus the URI for 15
        /// minutes. Mailboxes return the mail fields without caching. When no format or settings
        /// exist, the method returns null and caches nothing, so the next call tries again.
        /// </summary>
        private async Task<List<FieldViewSettings>> getDocumentFieldViewSettings(string itemUri)
        {
            logger.LogInformation(LoggingEvents.HttpGet, "getDocumentFieldViewSettings {itemUri}", itemUri);

            if (!memoryCache.TryGetValue($"fs_{itemUri}", out List<FieldViewSettings>? fieldViewSettings))
            {
                //NOTE: If Mailbox return mail format headers
                if (provider.U.IsMailbox(itemUri))
                    return provider.U.MailFields.ToList<FieldViewSettings>();

                // The format is fetched with false as its second argument, unlike the other
                // GetFormat calls in this file.
                var elementFormat = await provider.U.GetFormat(itemUri, false);
                fieldViewSettings = elementFormat?.DocumentFieldViewSettings?.ToList<FieldViewSettings>();

                // Only a non-null list is cached, so a folder without settings is looked up again
                // on every call.
                if (fieldViewSettings != null)
                {
                    // Cache for 15 minutes because view settings seldomly change
                    memoryCache.Set($"fs_{itemUri}", fieldViewSettings, TimeSpan.FromMinutes(15));
                }
            }

            return fieldViewSettings;
        }

        #endregion

        #region Drag&Drop

        public async Task<int> CreateFolderFromTemplate(CreateFolderFromTemplateRequestDTO dto, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(dto, nameof(dto));

            // The request's folder is loaded so the template helper can create the new folder
            // relative to it. The helper's int result is returned unchanged.
            var folder = await provider.U.GetFolder(dto.ItemUri);
            var helper = new FolderTemplatesPluginHelper(provider.U, folder);
            return await helper.CreateFolderFromTemplate(dto.Template, dto.TargetFolderName);
        }

        public async Task<string> QueryCreateFolderFromTemplateJobStatus(int jobId, CancellationToken cancellationToken = default)
        {
            // Built without a folder. The job id alone is used to ask for the new folder's item
            // URI.
            var helper = new FolderTemplatesPluginHelper(provider.U, null);
            return await helper.GetNewFolderItemUri(jobId);
        }

        private async Task addToRecent(string itemUri, string webDavName = "N/A")
        {
            // A failed recent-list update is logged and ends the method without an event, so the
            // listing that called it is not affected.
            var result = await provider.U.ElementLink_AddRecentAsync(itemUri, webDavName);
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogError(LoggingEvents.HttpPatch, result.Exception, "while adding a recent for {itemUri}", itemUri);
                return;
            }
            // The event is typed as document or folder depending on IsDoc, and has no parent URI.
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = await provider.U.IsDoc(itemUri) ? ServerEventItemType.document : ServerEventItemType.folder,
                    Action = ServerEventActionType.add,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri),
                        null
                    )
                }
            );
        }
        #endregion

        #region Cut&Paste

        /// <summary>
        /// Moves a folder or creates a link to it, then sends events for the source and the target.
        /// The target URI arrives encrypted and is decrypted first, while the source URI is used as
        /// given. A provider error is gathered into ex and thrown after the switch.
        /// </summary>
        public async Task<bool> TransferFolder(TransferItemDTO transferRequest, CancellationToken cancellationToken = default)
        {
            ArgumentNullException.ThrowIfNull(transferRequest, nameof(transferRequest));

            var targetItemUri = secureParamsHandler.DecryptItemUri(transferRequest.TargetItemUri);
            logger.LogInformation(LoggingEvents.HttpGet, $"TransferFolder {{transferType}} from {{itemUri}} to {{targetItemUri}}",
                    transferRequest.Type, transferRequest.ItemUri, targetItemUri);

            var status = HierarchyProviderOperationResult.Failure;
            Exception? ex = null;

            switch (transferRequest.Type)
            {
                case TransferType.Copy:
                    throw new NotImplementedException("Cannot copy folder");
                case TransferType.Move:
                    // Gets all information about the source folder.
                    var sourceElementTask = await provider.U.Element_GetAsync(transferRequest.ItemUri);
                    // A failed or empty fetch of the source stores an exception and leaves the
                    // switch, so it is thrown below rather than returned as false.
                    if (sourceElementTask.OperationResult == HierarchyProviderOperationResult.Failure || sourceElementTask.Result == default)
                    {
                        ex = sourceElementTask.Exception ?? new Exception("Empty response, while fetching source folder " + transferRequest.ItemUri);
                        break;
                    }

                    // Gets all information about the desired target folder ('targetItemUri' parameter).
                    var targetElementTask = await provider.U.Element_GetAsync(targetItemUri);
                    // The target folder is checked the same way as the source.
                    if (targetElementTask.OperationResult == HierarchyProviderOperationResult.Failure || targetElementTask.Result == default)
                    {
                        ex = targetElementTask.Exception ?? new Exception("Empty response, while fetching target folder " + targetItemUri);
                        break;
                    }

                    // Throws ApiException before any move when the type or depth rules are broken.
                    await CanMoveFolder(sourceElementTask.Result, targetElementTask.Result);

                    // The move result decides the return value. A failure that carries no
                    // exception returns false without throwing.
                    var moveTask = await provider.U.Element_MoveAsync(sourceElementTask.Result, targetElementTask.Result);
                    status = moveTask.OperationResult;
                    ex = moveTask.Exception;
                    break;
                case TransferType.Link:
                    // The link is created with the request's Name, as a Copy-type link from the
                    // source into the target.
                    var linkTask = await provider.U.ItemLink_CreateAsync(transferRequest.Name, transferRequest.ItemUri, targetItemUri, ItemLinkType.Copy);
                    status = linkTask.OperationResult;
                    ex = linkTask.Exception;
                    break;
                default:
                    throw new NotImplementedException($"Unknown {nameof(TransferType)} {transferRequest.Type}");
            }

            // This check runs after the transfer has already happened. Cancelling here does not
            // undo it; it only skips the error check and the notifications.
            cancellationToken.ThrowIfCancellationRequested();

            // A stored exception becomes an ApiException naming the transfer type, source and
            // target.
            if (ex != null)
            {
                throw new ApiException(LoggingEvents.HttpPatch, ex, $"Cannot TransferFolder: {transferRequest.Type} from {transferRequest.ItemUri} to {targetItemUri}");
            }

            // Broadcast eventmessage for two folders, first for the source to be cut/linked and second for the destination to be pasted
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = transferRequest.Type == TransferType.Move ? ServerEventActionType.delete : ServerEventActionType.ReStore,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, transferRequest.ItemUri),
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, transferRequest.ItemUri.GetParentItemUri())
                    )
                }
            );

            // The target always receives a ReStore event, while the source receives delete for a
            // move and ReStore for a link.
            await notificationService.SendAsync(
                new ServerEventMessageDTO
                {
                    Item = ServerEventItemType.folder,
                    Action = ServerEventActionType.ReStore,
                    Data = new ServerEventItemUriDataDTO(
                        provider.U.GetCurrentUserIdSync().Value,
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, targetItemUri),
                        httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, targetItemUri.GetParentItemUri())
                    )
                }
            );
            // True only when the move or link reported Success.
            return status == HierarchyProviderOperationResult.Success;
        }

        /// <summary>
        /// Plugin Placeholder for Platform.
        /// </summary>
        [Obsolete("Will be removed after implementation of #61190", false)]
        private async Task CanMoveFolder(HierarchyElement source, HierarchyElement target)
        {
            try
            {
                // First rule: the source's element type must be allowed as a child of the target's
                // element type.
                if (HierarchyElement.ChildTypeIsAllowed(target.ElementType, source.ElementType) == false)
                {
                    throw new Exception($"Category {source.ElementType} is not allowed in category {target.ElementType}");
                }

                var levelCount = await provider.U.Element_GetLevelCountAsync(source.ItemUri);

                if (levelCount.OperationResult == HierarchyProviderOperationResult.Failure)
                    throw levelCount.Exception ?? new Exception($"Cannot check level count of {source.ItemUri}");

                // The depth of the source subtree is added to the level of the target URI. A
                // target at level 4 with a 7-level subtree gives 11 and is rejected, while a
                // 6-level subtree gives 10 and passes.
                var totalLevels = levelCount.Result + new ItemURI(target.ItemUri).GetLevelCount();

                // Valid operation only if you can insert a complete tree at the given level without going out of range (10)
                if (totalLevels > 10)
                {
                    // This exception, like any other raised in the try block, is wrapped by the
                    // catch into an ApiException naming the source and target.
                    throw new Exception($"Target level + number of children of the source is {totalLevels} which is higher than 10!");
                }
            }
            catch (Exception ex)
            {
                throw new ApiException(LoggingEvents.HttpPatch, ex,
                    $"Cannot TransferFolder: {TransferType.Move} from {source.ItemUri} to {target.ItemUri}");
            }
        }
        #endregion

        public Task<bool> Lock(LockRequestDTO lockRequest, CancellationToken cancellationToken = default) =>
            throw new NotImplementedException();

        public Task<bool> Unlock(string itemUri, CancellationToken cancellationToken = default) =>
            throw new NotImplementedException();
    }
}
