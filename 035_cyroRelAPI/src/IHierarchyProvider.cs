using HierarchyCommon;
using cyroRel.API.Breadcrumb;
using cyroRel.API.Cache;
using cyroRel.API.Events;
using cyroRel.API.Service;
using cyroRel.Common;
using cyroRel.Common.Notes;
using cyroRel.Common.Pagination;
using cyroRel.Templates.Abstractions.Services;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Nornenia.API;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using UserDetails = Nornenia.API.UserDetails;
using NorneniaFileHandle = cyroRel.Common.NorneniaFileHandle;
using LookupOptions = Nornenia.API.LookupOptions;
using LookupOptionsWithFilters = Nornenia.API.LookupOptionsWithFilters;
using RepositoryField = HierarchyCommon.RepositoryField;

namespace cyroRel.API
{
    /// <summary>
    /// Element and global site operations: add, read, validate names, modify, rename, move, delete,
    /// clear and purge. Element_AddAsync and Element_ModifyAsync are marked Windows-only, so the
    /// platform compatibility analyzer warns about calls that are not guarded by an OS check.
    /// </summary>
    public interface IElementProvider
    {
        /// <summary>
        /// Adds a new element into the hierarchy.
        /// </summary>
        /// <param name="newElement">Must contain WebDavName, TargetFormat and WebDavParentUri or the ParticularRelationToGS can be set instead of the WebDavParentUri</param>
        /// <param name="parentItemUri">If the ParticularRelationToGS is set in the HierarchyElementis then parentItemUri must be null</param>
        [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
        Task<HierarchyProviderResult<AddElementResult>> Element_AddAsync(HierarchyElement newElement, string parentItemUri);

        /// <summary>
        /// Deletes the element.
        /// </summary>
        /// <param name="itemUri">the uri of the element to be deleted.</param>
        /// <param name="deleteDependentObjects">if set to <c>true</c> [delete dependent objects].</param>
        Task<HierarchyProviderResult<bool>> Element_DeleteAsync(string itemUri, bool deleteDependentObjects = true);
        // 052 Worker.DeleteFolder (permanently: true)
        Task<HierarchyProviderResult<bool>> Element_DeleteAsync(string itemUri, bool permanently, bool deleteDependentObjects = true);
        // 065 FolderService.RestoreFolder
        Task<HierarchyProviderResult> DocumentFolder_UnDeleteElementAsync(string itemUri);

        /// <summary>
        /// Deletes all permanent contents within an element, but keeping the element empty after the operation.
        /// </summary>
        /// <param name="itemUri">ItemURI of the element to be cleared.</param>
        /// <returns></returns>
        Task<HierarchyProviderResult> Element_ClearContentsAsync(string itemUri);

        /// <summary>
        /// Gets the whole element object including each helpful or informative attributes, such as related link items.
        /// </summary>
        /// <param name="itemUri">itemUri of the item to get.</param>
        Task<HierarchyProviderResult<HierarchyElement>> Element_GetAsync(string itemUri);

        /// <summary>
        /// Gets the childs of an element.
        /// <remarks> Only for the Admin User, when NOT in PAGINAtiON mode</remarks>
        /// <remarks> Only for Sites or Sections</remarks>
        /// </summary>
        /// <param name="itemUriOrLink">ItemURI of the element of that always a Site or Section.</param>
        /// <param name="start">Skip amount of items. (The start position (that is skipped). Useful for pagination.)</param>
        /// <param name="count">Take amount of items. (The amount of items that will be returned. Useful for pagination.)</param>
        /// <returns></returns>
        Task<HierarchyProviderResult<GetChildsResult>> Element_GetChildsWithLinksAsync(string itemUriOrLink, int? start = null, int? count = null);

        /// <summary>
        /// gets what the name says
        /// </summary>
        /// <param name="siteType">only gets sites of this type</param>
        Task<HierarchyProviderResult<List<HierarchyElement>>> Element_GetFirstLevelChildsWithLinksAsync(HierarchySiteType siteType);

        /// <summary>
        /// Gets the height of the subtree that has the itemUri item as a root. One means only one level, i.e., only the children of the root is taken into account. 
        /// </summary>
        /// <param name="itemUri">ItemURI of the root of the subtree. Note that the results differ greatly when itemUri refers to the root directly or indirectly(i.e. by including an element higher in the hierarchy). Please use directly whenever possible. E.g. using site://4.s.%252forg%252fd.1.e.%252forg%252f (note double escape %25 is needed) does not return any result, whereas using site://4.s.%252forg%252f (that is the direct uri of the root, with the main structure, the default subtree, this root is given as site/organization, that gets returned by the server as site://4.s.%252forg%252f) as the itemUri gives the result.</param>
        /// <returns></returns>
        Task<HierarchyProviderResult<int>> Element_GetLevelCountAsync(string itemUri);

        /// <summary>
        /// AUTHORIZEs the transfer of the document from and into the specified folders, and the desired transfer type(type will be obsolete in the future). Is just a check that copies can be done between the folders in the specified direction. If not, an exception is thrown.
        /// </summary>
        /// <remarks>Only for Administrator</remarks>
        /// <param name="sourceUri">The  ItemURI of the source folder.</param>
        /// <param name="targetUri">The  ItemURI of the target folder.</param>
        /// <param name="transferType">the transfer type - this parameter will be obsolete in the future.</param>
        /// <param name="patch">A patch document to modify the default grant for the newly created document. A grant will be created for the creator of the link with the default permission session to remove the document.</param>
        /// <returns>
        /// When the transfer type is by-reference a new (clone) document is created in the target
        /// folder. Note that in some Folder types this clone document will NOT have a content(
        /// Content lineage), which needs to be created in a later step. For more information about
        /// this please refer to the <see cref="TransferType" />.
        /// For internal use only
        /// </returns>
        Task<HierarchyProviderResult<List<AuthorizeForTransferResult>>> AuthorizeForTransfer(string sourceUri, string targetUri, TransferType transferType, List<Operation> patch = null);

        /// <summary>
        /// PERFORM/DO the transfer of the document from and into the specified folders, and the desired transfer type(type will be obsolete in the future). Also an AUTHORIZE check will be done.
        /// </summary>
        /// <remarks>Only for Administrator</remarks>
        /// <param name="sourceUri">The  ItemURI of the source folder.</param>
        /// <param name="targetUri">The  ItemURI of the target folder.</param>
        /// <param name="transferType">the transfer type - this parameter will be obsolete in the future.</param>
        /// <param name="patch">A patch document to modify the default grant for the newly created document. A grant will be created for the creator of the link with the default permission session to remove the document.</param>
        /// <returns>
        /// When the transfer type is by-reference a new (clone) document is created in the target
        /// folder. Note that in some Folder types this clone document will NOT have a content(
        /// Content lineage), which needs to be created in a later step. For more information about
        /// this please refer to the <see cref="TransferType" />.
        /// </returns>
        Task<HierarchyProviderResult<AuthorizeAndTransferResult>> AuthorizeAndTransfer(string sourceUri, string targetUri, TransferType transferType, List<Operation> patch = null);

        /// <summary>
        /// Validate the Name for an new element(a folder or a sub-site).
        /// </summary>
        /// <param name="webDavName">The name to validate.</param>
        /// <param name="parentElementItemUri">The uri of the parent element (folder-Site-SubSite).</param>
        /// <param name="elementFormatId">The element format ID.</param>
        /// <returns></returns>
        Task<HierarchyProviderResult<NameUnique>> Element_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId);

        /// <summary>
        /// Always use this method for validation before changing an element name(specified in the ChangeItemName).
        /// </summary>
        /// <param name="newWebDavName">The new name for the element.</param>
        /// <param name="elementItemUri">The uri of the element.</param>
        /// <returns></returns>
        Task<HierarchyProviderResult<NameUnique>> Element_ValidateNameForUpdateAsync(string newWebDavName, string elementItemUri);

        /// <summary>
        /// Modifies an element. Only in NORNENIA SERVER version 2016.
        /// </summary>
        /// <param name="modifiedElement">The element with the modified values.  You can add the following HierarchyElement properties (WebDavName, ElementFormatID) here.</param>
        /// <param name="document">A referenced document that contains new image for the element(small element, large element, element info image)</param>
        /// <returns></returns>
        [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
        Task<HierarchyProviderResult<HierarchyElement>> Element_ModifyAsync(HierarchyElement modifiedElement, HierarchyDocument document = null);

        /// <summary>
        /// Moves the source folder to the target folder.
        /// </summary>
        /// <param name="sourceFolder">the folder to be moved to the target folder.</param>
        /// <param name="targetFolder">the folder to move the source folder to.</param>
        Task<HierarchyProviderResult<string>> Element_MoveAsync(HierarchyElement sourceFolder, HierarchyElement targetFolder);

        /// <summary>
        /// Renames the element.
        /// </summary>
        /// <param name="itemUri">ID Uri of the element to rename.</param>
        /// <param name="newName">New name for the item.</param>
        Task<HierarchyProviderResult> Element_RenameAsync(string itemUri, string newName);

        /// <summary>
        /// Marks an item and its dependent objects for a definite purge, the server works asynchronously, that is the actual purge will take place in the near future. The client can call a function later to check for completion of the operation.
        /// </summary>
        /// <param name="itemUri">ItemURI of the element or folder which should be deleted definite.</param>
        Task<HierarchyProviderResult<string>> MarkItemForDeleteDefiniteAsync(string itemUri);

        /// <summary>
        /// Creates a new global site. Note that the new global site is created under the structural
        /// subtree of the logged in user's root."
        /// </summary>
        /// <param name="newSite">object of the new site</param>
        /// <returns></returns>
        Task<HierarchyProviderResult<string>> GlobalSite_CreateAsync(GlobalSite newSite);

        /// <summary>
        /// Modifies attributes of a site
        /// </summary>
        /// <param name="modifySite">Modified Site Object</param>
        /// <returns></returns>
        Task<HierarchyProviderResult> GlobalSite_ModifyAsync(GlobalSite modifySite);

        /// <summary>
        /// Gets a site object including all site element's attributes such as Archive options or Bundle options.
        /// </summary>
        /// <param name="itemUri">Site's item URI</param>
        Task<HierarchyProviderResult<GlobalSite>> GlobalSite_GetAsync(string itemUri);

        /// <summary>
        /// Gets the archive options from the site if there are any and null if not.
        /// </summary>
        /// <param name="itemUri"></param>
        /// <param name="refresh">forces new ReadSite call</param>
        /// <returns></returns>
        Task<HierarchyProviderResult<Nornenia.Unify.Common.ServerSettings.ArchiveOptions>> GlobalSite_FindArchiveOptionsAsync(string itemUri, bool refresh = false);

        // the owners of the site (003 GlobalSiteOwnersViewModel)
        Task<HierarchyProviderResult<List<UnifyUser>>> GlobalSite_GetUsersAsync(string itemUri);
        Task<HierarchyProviderResult<List<UnifyGroup>>> GlobalSite_GetGroupsAsync(string itemUri);
        Task<HierarchyProviderResult<List<Nornenia.API.UserDetails>>> GlobalSite_GetUsersDetailsAsync(string itemUri);
    }

    /// <summary>
    /// Reads tree items by item uri or link.
    /// </summary>
    public interface IFolderItemProvider
    {
        /// <summary>
        /// Gets a specific item inside a structure.
        /// </summary>
        /// <param name="itemUriOrLink">The ItemURI of the item to get.</param>
        Task<HierarchyProviderResult<TreeItem>> FolderItem_GetWithLinksAsync(string itemUriOrLink);

        /// <summary>
        /// Gets multiple specific items inside a structure. Ignores unreachable items.
        /// </summary>
        /// <param name="itemUriOrLink">The ItemURI of the item to get.</param>
        /// <returns>The items, ignoring unreachable items</returns>
        Task<HierarchyProviderResult<List<TreeItem>>> FolderItem_GetMultipleWithLinksAsync(string itemUriOrLink);
    }

    /// <summary>
    /// Single client contract that combines every provider interface below, plus connection,
    /// sign-in and user state. It extends IDisposable, so each instance, including each one
    /// returned by Create, has to be disposed by whoever obtained it.
    /// </summary>
    public interface IHierarchyProvider :
        IDocumentProvider,
        IDocument_GetByItemUriAsync,
        IElementProvider,
        IItemLinkProvider,
        IElementLinkProvider,
        IElementFormatProvider,
        ICustomMenuActionProvider,
        IFolderItemProvider,
        ILayoutProvider,
        INotificationProvider,
        IPluginProvider,
        IReminderProvider,
        ISearchProvider,
        ISecurityProvider,
        ISettingProvider,
        IShareProvider,
        IShellExtensionProvider,
        ITreeItemProvider,
        IUserGroupProvider,
        IWorkflowProvider,
        ILocalizationProvider,
        ILookupProvider,
        ISqlProvider,
        IJobQueueProvider,
        IItemNoteProvider,
        IBreadcrumbProvider,
        IBreadcrumbProviderEx,
        ITemplateProvider,
        IPurgeRequestProvider,
        IFolderTemplateProvider,
        cyroRel.Common.Drive.IStorageIdResolver, // DriveStorageIdToolsHelperService passes the provider as its resolver
        IDocTemplateProvider, // the DocTemplate_* operations HierarchyProvider implements
        IDisposable
    {


        /// <summary>
        /// ONLY use this when you want a separate serviceServiceClient e.g., when you want to use another token ( !!!!!)
        /// </summary>
        /// <param name="newBearerToken">Only set this to off a token is wanted</param>
        /// <param name="newCacheMode">(IntegratedChannel - not possible when you give a token (metadata!))</param>
        /// <param name="newCancellationToken">CancellationToken</param>
        /// <returns>Another instance that you have to use - DON'T forget to call Dispose() :-)</returns>
        Task<IHierarchyProvider> Create(TokenInfo newBearerToken = null, CacheMode? newCacheMode = null, CancellationToken? newCancellationToken = null);
        
        /// <summary>
        /// Interface members are public by default, so the modifier has no effect. StateChanged
        /// below reports changes to this value.
        /// </summary>
        public  IHierarchyProviderState State { get;  }
        event PropertyChangedEventHandler<IHierarchyProviderState> StateChanged;

        /// <summary>
        /// SetIdentityLoginHelper has to be called before this, as its own contract requires.
        /// Otherwise token refresh is not wired to the helper.
        /// </summary>
        Task Initialize(string impersonationUser = null, TokenInfo bearerToken = null);
        IIdentityLoginHelper IdentityLoginHelper { get; }
        Task SaveNewTokenAndInitialize(TokenInfo newToken);

        /// <summary>
        /// gRPC state is reported as four flags; gRpcAvailableReason gives the text behind
        /// gRpcAvailable.
        /// </summary>
        bool gRpcAvailable { get; }
        string gRpcAvailableReason { get; }
        bool gRpcActive { get; }
        bool gRpcDisabled { get; }
        bool IsUserNotFoundError(Exception ex);
        Exception LastConnectionException { get; }
        event EventHandler InitializationCompleted;
        event EventHandler<ProviderConnectionState> IsProviderConnectedChanged;
        /// <summary>
        /// These four methods replace the obsolete SharedDocumentsElement,
        /// RecycledDocumentsElement, FavoritesRootElement and FavoritesSearchRootElement properties
        /// further down. New code should call these instead.
        /// </summary>
        HierarchyElement GetSharedDocumentsElement();
        HierarchyElement GetRecycledDocumentsElement();
        HierarchyElement GetFavoritesRootElement();
        HierarchyElement GetFavoritesSearchRootElement();
        // failOnError defaults to true: 049 IPCHandler calls it with two arguments and aborts on the exception.
        string DecryptItemUri(string itemUri, bool force, bool failOnError = true);

        /// <summary>Sets the <see cref="IdentityLoginHelper"/> and connects the <see
        /// cref="CurrentBearerToken"/> update event to the
        /// <see cref="IIdentityLoginHelper.Refresh"/> method call. This needs to be set BEFORE the provider is initialized.</summary>
        /// <remarks>See the WebClient/RichClient implementation the provider as an example.</remarks>
        /// <param name="identityLoginHelper">The new <see cref="IIdentityLoginHelper" />
        /// implementation.</param>
        IIdentityLoginHelper SetIdentityLoginHelper(IIdentityLoginHelper identityLoginHelper);
        /// <summary>
        /// Connection teardown. Dispose comes separately from IDisposable.
        /// </summary>
        void Disconnect();
        /// <summary>
        /// error is set to true, so every call is a compile error. Version_GetServiceVersionExAsync
        /// returns the same flag and version plus an extra string.
        /// </summary>
        [Obsolete("Unused? Will be removed 2026.3", true)]
        Task<HierarchyProviderResult<Tuple<bool, ServiceVersion>>> Version_GetServiceVersionAsync();

        /// <summary>
        /// Gets the version numbers of the installed services.
        /// </summary>
        Task<HierarchyProviderResult<ValueTuple<bool, ServiceVersion, string>>> Version_GetServiceVersionExAsync();
        /// <summary>
        /// Gets the ToolTip Data for object
        /// </summary>
        /// <param name="itemURI">ItemURI</param>
        /// <returns>The ToolTip Data</returns>
        Task<HierarchyProviderResult<ToolTipData>> GetToolTipDataAsync(string itemURI);

        /// <summary>
        /// This call is the first required call to communicate with the service.
        /// It connects the client to the Service and checks with which version it
        /// can communicate to.The result is a version dependent SessionID
        /// </summary>
        /// <param name="slim">don't call docTypes, cL...</param>
        /// <returns>The server informations and the SessionId of the current session.</returns>
        Task<HierarchyProviderResult<InitProviderResult>> Bundle_InitProviderAsync(bool slim = false);

        /// <summary>
        /// Reloads the site list read by GetSiteItems and the obsolete SiteItems property.
        /// </summary>
        Task<HierarchyProviderResult> Provider_UpdateSiteItemsAsync();
        /// <summary>
        /// Unlike most members, this returns the bare SiteItem with no HierarchyProviderResult
        /// wrapper, so the caller gets no result status with it.
        /// </summary>
        Task<SiteItem> Provider_FindSiteItemAsync(Nornenia.Unify.CommonItemURI.ItemURI itemUri);

        Task<HierarchyProviderResult<List<Tenant>>> Admin_GetTenantsAsync();
        Task<HierarchyProviderResult<List<HierarchyInfo>>> Admin_GetAllHierarchiesAsync(int? tenantId = null, int? repositoryId = null);
        /// <summary>
        /// Both filters are arrays. The two flags decide whether images and search counts are
        /// included in the result.
        /// </summary>
        Task<HierarchyProviderResult<List<MyUserResource>>> User_GetMyResources(MyUserResourceItem[] resourceItems, MyUserResourceType[] resourceTypes, bool includeImages, bool includeSearchCounts);
        Task<HierarchyProviderResult<UserResourcesQueryResult>> GetUserResources(UserResourcesQueryRequest request);

        IItemListProvider DocList { get; }

        /// <summary>
        /// Pass null only on the first call, because a null paging info resets the service's
        /// pagination context. Any later call that leaves it null starts paging over.
        /// </summary>
        IItemListProvider ElementList(int elementFormatId, IPagingInfo pagingInfo = null/* = null Default for first call to reset the Service's pagination context ONLY!!!*/);

        bool IsIdentityAuthentication { get; }
        UnifyConfiguration Configuration { get; }
        /// <summary>
        /// Obsolete only as a warning, so existing callers still compile. GetCurrentUser and
        /// GetCurrentUserSync are the replacements.
        /// </summary>
        [Obsolete("Use GetCurrentUser() instead,")]
        UnifyUser CurrentUser { get; }
        /// <summary>
        /// Each user getter comes as an async and a Sync pair. The Sync forms suit callers that
        /// cannot await.
        /// </summary>
        Task<UnifyUser> GetCurrentUser();
        Task<UserDetails> GetCurrentUserDetails();

        UnifyUser GetCurrentUserSync();
        UserDetails GetCurrentUserDetailsSync();

        List<string> FavoriteItemUris { get; }
        List<string> AdministrableSites { get; }
        List<MailFieldViewSettings> MailFields { get; }
        bool HasFavoriteSearchesCache { get; }
        FavoriteSearchesCache FavoriteSearchesCache { get; }
        [Obsolete("Use GetFavoritesRootElement() instead.")]
        HierarchyElement FavoritesRootElement { get; }
        [Obsolete("Use GetFavoritesSearchRootElement() instead.")]
        HierarchyElement FavoritesSearchRootElement { get; }
        bool IsConnected { get; }
        bool IsInitialized { get; }
        bool IsTenantAdmin { get; }
        bool IsRootAdmin { get; }
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider
        bool IsMailboxAdminSync();
#endif
        bool IsCompatible { get; }
        bool OverwriteDownloadFiles { get; set; }
        bool HasRecentSearchesCache { get; }
        RecentSearchesCache RecentSearchesCache { get; }/*returns RecentSearchesCache[_CurrentUser if available]*/
        [Obsolete("Use GetRecycledDocumentsElement() instead.")]
        HierarchyElement RecycledDocumentsElement { get; }
        /// <summary>
        /// Obsolete as a warning only. The message points to Setting_GetServerSettingsCachedAsync.
        /// </summary>
        [Obsolete("Use Setting_GetServerSettingsCachedAsync instead.")]
        UnifyUserData ServerSettings { get; }
        /// <summary>
        /// Obsolete as a warning only. The message points to Setting_GetClientSettingsCachedAsync.
        /// </summary>
        [Obsolete("Use Setting_GetClientSettingsCachedAsync instead.")]
        UnifyUserData ClientSettings { get; }
        [Obsolete("Use GetSharedDocumentsElement() instead.")]
        HierarchyElement SharedDocumentsElement { get; }
        [Obsolete("Use GetSiteItems")]
        /// <summary>
        /// Use this property to get the list of available sites. It is populated by FetchSiteItems, or alternatively Provider_UpdateSiteItems. This will be changed to an async Getter in the future. BUT
        /// You will ALWAYS need the 2017 api version to get site icons 
        /// </summary>
        List<SiteItem> SiteItems { get; }
        /// <summary>
        /// Replacements for the obsolete SiteItems property: an async getter and a Sync variant.
        /// </summary>
        Task<List<SiteItem>> GetSiteItems();
        List<SiteItem> GetSiteItemsSync();
        ISettingsProvider iHierarchySettingsProvider { get; }
        bool HasHierarchySettingsProvider { get; }
        SettingsProvider HierarchySettingsProvider { get; }
        List<SearchFormInfo> SearchForms { get; }
        DatabaseTypeServer DatabaseType { get; } // read from the core admin API (HierarchyProvider.Settings.cs)
        ITemplateEngine LocalTemplateEngine { get; }
        /// <summary>
        /// Downloads into a temp file and returns its path in the result. Progress is reported as
        /// int, and cancellation is optional.
        /// </summary>
        Task<HierarchyProviderResult<string>> DownloadFirstContentInfoTempFileAsync(NorneniaFileHandle fileHandle, 
            string expectedOriginalFilePath,
            long fileSize,
            CancellationToken? cancelToken = null,
            IProgress<int> progress = null,
            bool? overwriteDownloadFiles = null);
        /// <summary>
        /// Two overloads: one takes an OpenItemURIsRequestedData, the other a plain item uri
        /// string.
        /// </summary>
        Task<HierarchyProviderResult<AreaDetails>> GetAreaDetailsAsync(OpenItemURIsRequestedData openData);
        Task<HierarchyProviderResult<AreaDetails>> GetAreaDetailsAsync(string itemUri);
        RequireOutlookDataForDragAndDropResult RequireOutlookDataForDragAndDrop();
        string CalculateLocalMirrorRoot(string localMirrorRootSetting);
    }

    /// <summary>
    /// Exchangeable sign-in helper. Login and Refresh both return a success value together with the
    /// resulting token, so callers must check the first element before using the token.
    /// </summary>
    public interface IIdentityLoginHelper
    {
        /// <summary>
        /// Fetches the identity token from the identity server (code login with a code challenge
        /// form the code verifier) or fetches the token from the native UI thread.
        /// </summary>
        /// <param name="forceLogin">Set to true to force a new login.</param>
        /// <returns>The first <b>IdentityLoginSuccessValues</b> is the result internally handled,
        /// the second the new token info.</returns>
        Task<ValueTuple<IdentityLoginSuccessValues, TokenInfo>> Login(bool forceLogin = false);
        /// <summary>
        /// Refreshes the identity token from the previously sent existing token.
        /// </summary>
        /// <param name="existingToken">The previously fetched identity token, that has basically
        /// expired (or is close to). Still required to get some info and to reuse its refresh
        /// token.</param>
        /// <returns>The first <paramref name="IdentityLoginSuccessValues"/> is the result
        /// internally handled, the second the new token info.</returns>
        Task<ValueTuple<IdentityLoginSuccessValues, TokenInfo>> Refresh(TokenInfo existingToken);
        /// <summary>
        /// Ends the identity session. The bool carries the outcome, so a failed logout does not
        /// throw through this signature.
        /// </summary>
        Task<bool> Logout();
        bool IsIdentityAllowed();
    }

    /// <summary>
    /// Paged document or element list, obtained from DocList or ElementList. Rows come back as
    /// string-keyed dictionaries of object, so callers cast each value themselves.
    /// </summary>
    public interface IItemListProvider
    {
        Task<HierarchyProviderResult<
            List<Dictionary<string, object>>>> GetPageWithLinksAsync(DocListPageRequest request);

        /// <summary>
        /// error is set to true, so any call that binds here fails to compile. A string argument
        /// always selects the string overload below; only an argument typed as object lands on this
        /// one.
        /// </summary>
        [Obsolete("Use GetCountAsync(string uri, List<DocListFilter> filter) instead. " +
            "Will be removed 2026.1!", true)]
        Task<HierarchyProviderResult<int>> GetCountAsync(object uri, List<DocListFilter> filter);
        Task<HierarchyProviderResult<int>> GetCountAsync(string uri, List<DocListFilter> filter);
        /// <summary>
        /// The event carries the filter list together with the count result, so a subscriber can
        /// tell which filter set a count belongs to.
        /// </summary>
        event EventHandler<(List<DocListFilter> filter, HierarchyProviderResult<int> countResult)> CountChanged;

        /// <summary>
        /// Same as the object overload of GetCountAsync: the compile error hits only arguments
        /// typed as object, and strings go to the overload below.
        /// </summary>
        [Obsolete("Use GetSchemaAsync(string uri, List<string> desiredProperties) " +
            "instead. Will be removed 2026.1!", true)]
        Task<HierarchyProviderResult<DocListSchema>> GetSchemaAsync(object uri, List<string> desiredProperties);
        Task<HierarchyProviderResult<DocListSchema>> GetSchemaAsync(string uri, List<string> desiredProperties);

        /// <summary>
        /// Only a selectUri typed as object binds here and fails to compile; a string selects the
        /// overload below.
        /// </summary>
        [Obsolete("Use GetPositionForSelectAsync(DocListPageRequest request, string selectUri) " +
            "instead. Will be removed 2026.1!", true)]
        Task<HierarchyProviderResult<int>> GetPositionForSelectAsync(
            DocListPageRequest request,
            object selectUri);
        Task<HierarchyProviderResult<int>> GetPositionForSelectAsync(
            DocListPageRequest request,
            string selectUri);
        /// <summary>
        /// Returns a Task like its Async siblings, despite the missing suffix, and must be awaited.
        /// </summary>
        Task<HierarchyProviderResult<int>> GetPositionForJumpTo(
            DocListPageRequest request,
            Nornenia.Unify.CommonItemURI.NameValue nameValue
            );
    }

    /// <summary>
    /// Notes in two generations: the UserNote overloads are obsolete in favor of the ItemNote ones.
    /// comment_id is int in the old overloads and long in the new delete.
    /// </summary>
    public interface IItemNoteProvider
    {
        [Obsolete("Migrate to use ItemNote: Use ItemNotes_CreateAsync(ItemNote), Will be removed 2026.1")]
        Task<HierarchyProviderResult<UserNote>> ItemNotes_CreateAsync(string itemUri, UserNote newUserNote);

        /// <summary>
        /// With an int or a null comment_id this overload wins over the long? one below, since int?
        /// is the better conversion. A call with only the item uri fits only the long? overload,
        /// because comment_id has no default here.
        /// </summary>
        [Obsolete("Migrate to use ItemNote: Use ItemNotes_ListAsync(), Will be removed 2026.1")]
        Task<HierarchyProviderResult<List<UserNote>>> ItemNotes_ReadAsync(
            string itemUri,
            int? comment_id,
            int? pageSize = null,
            int? pageNum = null);
        [Obsolete("Migrate to use ItemNote: Use ItemNotes_ListAsync, Will be removed 2026.1")]
        Task<HierarchyProviderResult<List<UserNote>>> ItemNotes_ReadAsync(
            string itemUri,
            long? comment_id = null,
            int? pageSize = null,
            int? pageNum = null);

        [Obsolete("Migrate to use ItemNote: Use ItemNotes_ModifyAsync(ItemNote), Will be removed 2026.1")]
        Task<HierarchyProviderResult<UserNote>> ItemNotes_ModifyAsync(
            string itemUri,
            UserNote toModifyUserNote);
        /// <summary>
        /// An int comment id binds to this obsolete overload rather than
        /// ItemNotes_DeleteAsync(string, long), because int matches exactly. Pass a long value such
        /// as 42L to reach the newer overload.
        /// </summary>
        [Obsolete("Migrate to use ItemNote: Use ItemNotes_DeleteAsync(string,long), Will be removed 2026.1")]
        Task<HierarchyProviderResult<bool>> ItemNotes_DeleteAsync(string itemUri, int comment_id);


        /// <summary>
        /// The ItemNote overloads of create and modify are told apart from the obsolete UserNote
        /// ones only by the type of the second argument.
        /// </summary>
        Task<HierarchyProviderResult<ItemNote>> ItemNotes_CreateAsync(string itemUri, ItemNote itemNote);
        /// <summary>
        /// Listing takes one request object instead of the old separate itemUri, comment id,
        /// pageSize and pageNum arguments.
        /// </summary>
        Task<HierarchyProviderResult<ListItemNotesResult>> ItemNotes_ListAsync(
            ListItemNotesRequest request);
        Task<HierarchyProviderResult<ItemNote>> ItemNotes_ModifyAsync(string itemUri, ItemNote itemNote);
        Task<HierarchyProviderResult<bool>> ItemNotes_DeleteAsync(string itemUri, long commentId);

    }

    /// <summary>
    /// Translations grouped by area and language. An id of -1 in Localization_SetAsync creates an
    /// entry, and a positive id updates one.
    /// </summary>
    public interface ILocalizationProvider
    {
        Task<HierarchyProviderResult<int>> Localization_SetAsync(
            int id, // -1 New, >0 Update
            string area,
            string language,
            string value);
        Task<HierarchyProviderResult<
            List<LocalizationValue>>> Localization_SetAllAsync(
            string area,
            string language,
            List<LocalizationValue> localizations);
        /// <summary>
        /// Looks up the area a single localization id belongs to.
        /// </summary>
        Task<HierarchyProviderResult<string>> Localization_GetAreaAsync(int localizationId);
        Task<HierarchyProviderResult<string>> Localization_GetAsync(
           int id,
           string language,
           bool allowDefault);
        Task<HierarchyProviderResult<
            List<LocalizationValue>>> Localization_GetAllAsync(
            string area,
            string language,
            bool allowDefault
            );
        Task<HierarchyProviderResult> Localization_DeleteAsync(string area, string language);
        /// <summary>
        /// Returns one LocalizationCopy per copied entry from the source area to the target area.
        /// </summary>
        Task<HierarchyProviderResult<
            List<LocalizationCopy>>> Localization_CopyAreaAsync(
            string sourceArea,
            string targetArea);
    }

    /// <summary>
    /// Lookup tables addressed by repository id. Rows are string-keyed dictionaries of object in
    /// both directions.
    /// </summary>
    public interface ILookupProvider
    {
        Task<HierarchyProviderResult<List<Dictionary<string, object>>>> Lookup_GetFilteredMasterLinkRowsAsync(
          int masterRepID,
          int linkRepID,
          string linkRepValue,
          LookupOptions lookupOptions = null);

        /// <summary>
        /// Returns one result per row written, typed by the Nornenia.WCF contract.
        /// </summary>
        Task<HierarchyProviderResult<List<Nornenia.WCF.LookupUpdateMultipleRows>>> Lookup_UpdateMultipleRowsAsync(
            string itemUriText,
            int repositoryId,
            List<Dictionary<string, object>> values);

        /// <summary>
        /// Rows are removed by their seqId values from the given repository.
        /// </summary>
        Task<HierarchyProviderResult<bool>> Lookup_DeleteRowsAsync(
            string itemUriText,
            int repositoryId,
            List<int> seqId);

        /// <summary>
        /// Each Cached member has a non-cached twin right after it. Use the non-cached one when
        /// fresh data matters.
        /// </summary>
        Task<HierarchyProviderResult<List<RepositoryField>>> Lookup_GetFieldsCachedAsync(int repositoryId);
        Task<HierarchyProviderResult<List<RepositoryField>>> Lookup_GetFieldsAsync(int repositoryId);
        /// <summary>
        /// Returns a Task like its Async siblings, despite the missing suffix.
        /// </summary>
        Task<HierarchyProviderResult<List<Dictionary<string, object>>>> Lookup_GetRowsFilteredCached(
            int repositoryId,
            LookupOptionsWithFilters lookupOptions);
        Task<HierarchyProviderResult<List<Dictionary<string, object>>>> Lookup_GetRowsFiltered(
            int repositoryId,
            LookupOptionsWithFilters lookupOptions);
    }

    /// <summary>
    /// Plugin data is stored as raw bytes under a string key. The two path getters are synchronous
    /// and make no service call through a Task.
    /// </summary>
    public interface IPluginProvider
    {
        /// <summary>
        /// Data comes back as a List of bytes, not an array; the setter takes the same shape.
        /// </summary>
        Task<HierarchyProviderResult<List<byte>>> Plugin_GetDataAsync(string key);
        Task<HierarchyProviderResult> Plugin_SetDataAsync(string key, List<byte> dataBytes);
        string Plugin_GetCentralPluginFolder();   // Falls CentralPlugins = true dann der Pfad auf den Server
        string Plugin_GetActivePath();            // Im Plugin Manager angezeigt, welche Dateien im Verzeichnis aktiv sind, die von PF gezogen werden.
    }
}
