/*
 * Manages shares of documents and folder elements through the hierarchy provider behind
 * provider.U: it reads, creates, updates and deletes link shares, sends items by mail as
 * notifications, attachments or PDFs, and works out which share actions and access levels a set of
 * items allows. Most operations first resolve the given item URI to its linked or original URI,
 * then branch on whether it points at a document or at an element. After a successful create or
 * remove, sendServerEvent pushes refresh messages through the notification service so clients
 * reload the item and its parent. GetShareContext combines item context flags, per-item
 * configuration defaults and GetShareAccessControlListTypes into one allowed-action mask and one
 * common ACL set.
 */
using Microsoft.AspNetCore.Http;

using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.Secure.DI;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Web.EnterpriseServices.Services;

public class ShareService : IShareService
{
    /// <summary>
    /// One static logger shared by all instances, tagged with this class as its source context.
    /// </summary>
    private static readonly Serilog.ILogger logger = Serilog.Log.ForContext<ShareService>();
    private readonly IProvider provider;
    private readonly IPrincipalService principalService;
    private readonly INotificationService notificationService;
    private readonly IHttpContextAccessor httpContextAccessor;
    private readonly ISecureParamsHandler secureParamsHandler;
    private readonly IUserResolverService userResolverService;
    private readonly IConfigService configService;
    private readonly IItemContextService itemContextService;
    private readonly IMailService mailService;

    /// <summary>
    /// mailService defaults to null. Only the Email, Attachment and Pdf branches of AddShare call
    /// it, so the Link branch and all other methods work without it.
    /// </summary>
    public ShareService(IProvider provider, IPrincipalService principalService, INotificationService notificationService, IHttpContextAccessor httpContextAccessor, ISecureParamsHandler secureParamsHandler, IUserResolverService userResolverService, IConfigService configService, IItemContextService itemContextService, IMailService mailService = null)
    {
        this.provider = provider;
        this.principalService = principalService;
        this.notificationService = notificationService;
        this.httpContextAccessor = httpContextAccessor;
        this.secureParamsHandler = secureParamsHandler;
        this.userResolverService = userResolverService;
        this.configService = configService;
        this.itemContextService = itemContextService;
        this.mailService = mailService;
    }

    /// <summary>
    /// Resolves the linked item URI and picks the document or element share query by IsDoc. It
    /// converts the first share info found into a DTO whose item URIs are secured for the current
    /// HTTP context.
    /// </summary>
    public async Task<ShareDTO> GetShare(string itemUri, CancellationToken cancellationToken = default)
    {
        var originalItemUri = new Nornenia.Unify.CommonItemURI.ItemURI(itemUri).GetLinkedItemUri();

        logger.LogInformation(LoggingEvents.Share, "GetShare: {ItemUri}", originalItemUri);
        ShareDTO share = null;
        var itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(originalItemUri);

        // Documents and elements have separate share queries. getShareInfo returns the first entry
        // or null, so only one share per item is ever returned.
        if (await provider.U.IsDoc(itemURI.ToString()))
        {
            var hierarchyItemShareInfo = await getShareInfo(() => provider.U.Share_GetShareInfosDocumentsAsync(itemURI));
            if (hierarchyItemShareInfo is not null)
            {
                share = await hierarchyItemShareInfo.ToDTO(i => httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, i), principalService);
            }
        }
        else
        {
            var hierarchyItemShareInfo = await getShareInfo(() => provider.U.Share_GetShareInfosElementsAsync(itemURI));
            if (hierarchyItemShareInfo is not null)
            {
                share = await hierarchyItemShareInfo.ToDTO(i => httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, i), principalService);
            }
        }

        // Cancellation is checked only after the provider calls have finished; the token is not
        // passed to them.
        cancellationToken.ThrowIfCancellationRequested();

        // A missing share is reported by throwing, not by returning null. UpdateShare relies on
        // this, so it never deletes an item that has no share.
        if (share is null)
        {
            throw new ArgumentNullException($"Cannot find Share for ItemUri {originalItemUri}");
        }

        return share;
    }

    /// <summary>
    /// Dispatches on Action.Type. Link creates a share per item URI, Email and Attachment hand mail
    /// DTOs to mailService, and Pdf first converts every document to PDF and then mails them.
    /// Returns whether the chosen operation succeeded.
    /// </summary>
    public async Task<bool> AddShare(ShareDTO shareRequest, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(shareRequest);

        logger.LogInformation(LoggingEvents.Share, "AddShare: {@ShareDTO}", shareRequest);

        cancellationToken.ThrowIfCancellationRequested();

        bool success;

        switch (shareRequest.Action.Type)
        {
            // Unknown and Direct are valid enum values but throw NotImplementedException rather
            // than falling through to the default case.
            case ShareType.Unknown:
            case ShareType.Direct:
            {
                throw new NotImplementedException($"The following ShareType={shareRequest.Action.Type} is not implemented yet!");
            }
            case ShareType.Link:
            {
                // Counts the items whose share was created; the Link result is true only if this
                // equals the number of item URIs.
                var successfulOperations = 0;
                // Pairs each item URI with the ShareAs entry at the same index. ElementAt throws
                // if ShareAs has fewer entries than ItemUris.
                foreach (var (itemUri, shareAs) in shareRequest.ItemUris.Select((itemUri, i) => (itemUri, shareRequest.Action.ShareAs.ElementAt(i))))
                {
                    var originalItemUri = new Nornenia.Unify.CommonItemURI.ItemURI(itemUri).ToOriginalItemUri();
                    var itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(originalItemUri);

                    var userPrincipalDto = await principalService.GetPrincipal(null, cancellationToken);
                    // Allowed ACLs are computed for the non-share form of the URI, so sharing an
                    // existing share is checked against the rights on the underlying item.
                    var allowedShareAcls = await GetShareAccessControlListTypes(originalItemUri.ToNonShareItemUri(), cancellationToken);

                    // Refuses a share whose requested ACL is not among the levels the current user
                    // may grant on this item. This keeps a user from handing out more access than
                    // they hold.
                    if (!allowedShareAcls.Any(acl => acl == shareRequest.Action.Acl))
                    {
                        logger.LogWarning(LoggingEvents.Unauthorized, new UnauthorizedAccessException("User tried to share with elevated permissions"), "Not Allowed: User {UserId} tried to share with elevated Permissions {Acl}", userPrincipalDto.Id, shareRequest.Action.Acl);
                        success = false;
                        // This break leaves only the foreach. success is then recomputed after the
                        // loop, and because this item was not counted, the result is false and
                        // later items are not processed.
                        break;
                    }

                    // External principals in the request are invited against the item's folder
                    // first; the returned principals are the ones written into the share info.
                    var principals = await shareRequest.Principals.InviteExternalUsers(originalItemUri.GetFolderItemUri(), provider.U, principalService);
                    // When Notify is not given, only the principals named in the request are
                    // notified. Only All sets notifyAll.
                    var notifyType = shareRequest.Notify ?? ShareNotifyType.ExplicitPrincipals;
                    var notifyAll = notifyType == ShareNotifyType.All;
                    // The ToListOfIdsToNotify calls pick the user and group IDs to notify
                    // according to notifyType; null lists pass through to the provider as null.
                    var notifyUsers = shareRequest.Principals.ToListOfIdsToNotify<UserPrincipalDTO>(notifyType);
                    var notifyGroups = shareRequest.Principals.ToListOfIdsToNotify<GroupPrincipalDTO>(notifyType);

                    HierarchyProviderResult<string> shareTask;
                    string parentItemUri;

                    // An item URI with an EID is a document and gets a document share listed under
                    // "shareddocuments". Otherwise an element share is created and its parent is
                    // the Root site item, which is null if no Root site exists.
                    if (itemURI.HasEid)
                    {
                        shareTask = await provider.U.Share_CreateShareDocumentAsync(shareRequest.ToDocumentShareInfo(originalItemUri, shareAs, userPrincipalDto, principals), notifyAll, notifyUsers?.ToList(), notifyGroups?.ToList());
                        parentItemUri = "shareddocuments";
                    }
                    else
                    {
                        shareTask = await provider.U.Share_CreateShareElementAsync(shareRequest.ToElementShareInfo(originalItemUri, shareAs, userPrincipalDto, principals), notifyAll, notifyUsers?.ToList(), notifyGroups?.ToList());
                        var siteItems = await provider.U.GetSiteItems();
                        parentItemUri = siteItems.FirstOrDefault(s => s.SiteType == HierarchySiteType.Root)?.ItemUri;
                    }

                    if (shareTask.OperationResult == HierarchyProviderOperationResult.Success)
                    {
                        successfulOperations++;

                        // Refreshes the item as requested, the resolved original item if its URI
                        // differs ignoring case, and the new share under its parent.
                        await sendServerEvent(itemUri);

                        if (!itemUri.Equals(itemURI, StringComparison.OrdinalIgnoreCase))
                        {
                            await sendServerEvent(itemURI);
                        }

                        await sendServerEvent(shareTask.Result, parentItemUri);
                    }
                }

                success = successfulOperations == shareRequest.ItemUris.Count();
                break;
            }
            case ShareType.Email:
            {
                var sendNotificationRequestDTO = await shareRequest.ToSendNotificationRequestDTO(provider.U, principalService);
                success = await mailService.SendNotification(sendNotificationRequestDTO, cancellationToken);
                break;
            }
            case ShareType.Attachment:
            {
                var sendDocumentsRequestDTO = await shareRequest.ToSendDocumentsRequestDTO(provider.U, principalService);
                success = await mailService.SendDocuments(sendDocumentsRequestDTO, cancellationToken);
                break;
            }
            // Every document is converted to PDF up front so conversion errors surface before any
            // mail is sent. The stream is only closed, not read; the mail step fetches the
            // documents again.
            case ShareType.Pdf:
            {
                foreach (var shareAs in shareRequest.ToDocumentItemUriArray())
                {
                    var pdfStream = await provider.U.Document_GetPdfStreamAsync(shareAs, true);

                    if (pdfStream.OperationResult == HierarchyProviderOperationResult.Failure)
                    {
                        // One failed conversion aborts the whole request with an exception instead
                        // of returning false.
                        throw new FileFormatException("Error while converting file to PDF (" + shareAs + ")!", pdfStream.Exception);
                    }

                    pdfStream.Result.Close();
                }

                // PDF may take a little longer
                await Task.Delay(1000, cancellationToken);

                // Builds the same send-documents DTO as the Attachment case; the preceding
                // conversion and delay are the only difference.
                var sendDocumentsRequestDTO = await shareRequest.ToSendDocumentsRequestDTO(provider.U, principalService);
                success = await mailService.SendDocuments(sendDocumentsRequestDTO, cancellationToken);
                break;
            }
            // Values outside the handled ShareType members throw, so success is always assigned
            // before the log line below.
            default:
                throw new ArgumentOutOfRangeException(nameof(shareRequest), "ShareDTO.Action.Type", $"Unknown {nameof(ShareType)}: {shareRequest.Action.Type}");
        }

        logger.LogInformation(LoggingEvents.Share, "AddShare: {ShareStatus}", success);

        return success;
    }

    /// <summary>
    /// Only link shares can be updated. The update is done as delete-then-add: the current share is
    /// read first so ToUpdatedShareDTO can merge its settings into the request, then the old share
    /// is removed and a new one is created.
    /// </summary>
    public async Task<bool> UpdateShare(ShareDTO shareRequest, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(shareRequest);

        logger.LogInformation(LoggingEvents.Share, "UpdateShare: {@ShareDTO}", shareRequest);

        if (shareRequest.Action.Type != ShareType.Link)
        {
            logger.LogWarning(LoggingEvents.Share, new ArgumentOutOfRangeException(nameof(shareRequest), "ShareDTO.Action.Type", "Cannot update Share"), "Cannot update share of type {ShareType}", shareRequest.Action.Type);
            return false;
        }

        // Only the first item URI is updated; any further entries in ItemUris are not read here.
        var itemUri = shareRequest.ItemUris.First();
        var originalShare = await GetShare(itemUri, cancellationToken);

        // If the delete fails, no new share is added and false is returned.
        if (!await DeleteShare(itemUri, cancellationToken))
        {
            return false;
        }

        return await AddShare(shareRequest.ToUpdatedShareDTO(originalShare), cancellationToken);
    }

    /// <summary>
    /// Returns one name per item, in input order, pairing each item with the webDavNames entry at
    /// the same index. Example: for items A and B with names "x" and "y", if the check for A fails
    /// and B's recommended name is "y (1)", the result is ["x", "y (1)"].
    /// </summary>
    public async Task<string[]> GetShareUniqueName(string[] itemUris, string[] webDavNames, CancellationToken cancellationToken = default)
    {
        var uniqueWebDavNames = new List<string>();

        // webDavNames[i] throws if webDavNames is shorter than itemUris.
        foreach (var (itemUri, webDavName) in itemUris.Select((itemUri, i) => (new Nornenia.Unify.CommonItemURI.ItemURI(itemUri).GetLinkedItemUri(), webDavNames[i])))
        {
            logger.LogInformation(LoggingEvents.Share, "GetShareUniqueName: {itemUri}, {webDavName}", itemUri, webDavName);
            var result = await provider.U.Share_CheckUniqueNameAsync(itemUri, webDavName);
            // A failed uniqueness check does not fail the batch; the name the user entered is kept
            // for that item.
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogWarning(LoggingEvents.Share, null, "Cannot check uniquness, returning user input {webDavName}", webDavName);
                uniqueWebDavNames.Add(webDavName);
                continue;
            }

            cancellationToken.ThrowIfCancellationRequested();

            logger.LogInformation(LoggingEvents.Share, "GetShareUniqueName: {RecommendedName}", result.Result?.RecommendedName ?? webDavName);
            // A success without a recommended name also falls back to the user's input.
            uniqueWebDavNames.Add(result.Result?.RecommendedName ?? webDavName);
        }

        return uniqueWebDavNames.ToArray();
    }

    /// <summary>
    /// Works out which ACL types the current user may grant on an item from their rights on it.
    /// Documents use document rights only; folders combine folder rights with the document rights
    /// that apply inside the folder.
    /// </summary>
    public async Task<IEnumerable<ShareAccessControlListType>> GetShareAccessControlListTypes(string itemUri, CancellationToken cancellationToken = default)
    {
        var originalItemUri = new Nornenia.Unify.CommonItemURI.ItemURI(itemUri).GetLinkedItemUri();
        // Stays NoAccess for documents, because only the folder branch assigns it.
        var folderRights = Nornenia.Security.FolderRights.NoAccess;

        Nornenia.Security.DocumentRights rights;

        if (originalItemUri.HasEid)
        {
            var documentRights = await provider.U.Security_GetDocumentRights(originalItemUri.ToString());

            if (documentRights.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogWarning(LoggingEvents.Share, null, "Cannot check folder rights for {itemUri}", originalItemUri);
                // A failed rights lookup yields an empty set, which AddShare treats as "nothing
                // allowed" and GetShareContext turns into an empty common ACL.
                return [];
            }

            // A missing result is treated as NoAccess rather than an error.
            rights = documentRights?.Result?.Rights ?? Nornenia.Security.DocumentRights.NoAccess;
        }
        else
        {
            var folderRightsResult = await provider.U.Security_GetFolderRights(originalItemUri.ToString());

            if (folderRightsResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogWarning(LoggingEvents.Share, null, "Cannot check folder rights for {itemUri}", originalItemUri);
                return [];
            }

            rights = folderRightsResult?.Result?.DocumentRightList?.Rights ?? Nornenia.Security.DocumentRights.NoAccess;
            folderRights = folderRightsResult?.Result?.FolderItemRightList?.Rights ?? Nornenia.Security.FolderRights.NoAccess;
        }

        // Both mapping extensions turn rights flags into the list of grantable ACL types; the
        // folder mapping also receives the document rights.
        return originalItemUri.HasEid ? rights.ToShareAccessControlListTypeArray() : folderRights.ToShareAccessControlListTypeArray(rights);
    }

    /// <summary>
    /// Deletes the share for an item or a share URI and returns true only when the provider reports
    /// success. Returns false when no share can be found, without throwing, unlike GetShare.
    /// </summary>
    public async Task<bool> DeleteShare(string itemUri, CancellationToken cancellationToken = default)
    {
        var originalItemUri = new Nornenia.Unify.CommonItemURI.ItemURI(itemUri).GetLinkedItemUri();
        logger.LogInformation(LoggingEvents.Share, "DeleteShare: {ItemUri}", originalItemUri);

        var itemURI = new Nornenia.Unify.CommonItemURI.ItemURI(originalItemUri);

        string shareUri = null;
        // A URI that is already a share is used as is, skipping the share lookup below.
        if (itemURI.IsShare)
        {
            logger.LogInformation(LoggingEvents.Share, "ItemUri {ItemUri} is already a ShareUri", itemUri);
            shareUri = itemUri;
        }

        string parentItemUri;

        if (itemURI.HasEid)
        {
            if (shareUri is null)
            {
                var hierarchyItemShareInfo = await getShareInfo(() => provider.U.Share_GetShareInfosDocumentsAsync(itemURI));
                shareUri = hierarchyItemShareInfo?.ItemUri;
            }

            // The parent for the refresh event follows the same rule as in AddShare:
            // "shareddocuments" for documents and the Root site item for elements.
            parentItemUri = "shareddocuments";
        }
        else
        {
            if (shareUri is null)
            {
                var hierarchyItemShareInfo = await getShareInfo(() => provider.U.Share_GetShareInfosElementsAsync(itemURI));
                shareUri = hierarchyItemShareInfo?.ItemUri;
            }

            var siteItems = await provider.U.GetSiteItems();
            parentItemUri = siteItems.FirstOrDefault(s => s.SiteType == HierarchySiteType.Root)?.ItemUri;
        }

        cancellationToken.ThrowIfCancellationRequested();

        if (shareUri is null)
        {
            logger.LogWarning(LoggingEvents.Share, null, "Cannot find Share for ItemUri {ItemUri}, aborting delete", itemUri);
            return false;
        }

        // The share is removed by its own URI, never by the item URI, unless the two are the same.
        var removeShareTask = await provider.U.Share_RemoveShareAsync(shareUri);

        logger.LogInformation(LoggingEvents.Share, "DeleteShare: {Status}", removeShareTask.OperationResult);
        if (removeShareTask.OperationResult == HierarchyProviderOperationResult.Success)
        {
            // Refreshes the item as passed in and the removed share under its parent.
            await sendServerEvent(itemUri);
            await sendServerEvent(shareUri, parentItemUri);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Runs the given provider query and returns its first share info. It returns null when the
    /// call did not succeed, when the list is null or when the list is empty, so callers only need
    /// a null check.
    /// </summary>
    private async Task<T> getShareInfo<T>(Func<Task<HierarchyProviderResult<List<T>>>> getShareTask) where T : Nornenia.Unify.Common.HierarchyItemShareInfo
    {
        var hierarchyProviderResultGetShareDocument = await getShareTask();
        if (hierarchyProviderResultGetShareDocument.OperationResult == HierarchyProviderOperationResult.Success && hierarchyProviderResultGetShareDocument.Result is not null)
        {
            var hierarchyItemShareInfo = hierarchyProviderResultGetShareDocument.Result.FirstOrDefault();
            if (hierarchyItemShareInfo is not null)
            {
                logger.LogInformation(LoggingEvents.Share, "Found Share {ShareUri} for ItemUri {ItemUri}", hierarchyItemShareInfo.ItemUri, new Nornenia.Unify.CommonItemURI.ItemURI(hierarchyItemShareInfo.ItemUri).GetLinkedItemUri());
                return hierarchyProviderResultGetShareDocument.Result.FirstOrDefault();
            }
        }

        return null;
    }

    /// <summary>
    /// Sends one refresh event for an item, using the current user's ID and URIs secured for the
    /// current request. For a document it also drops the provider's cached copy for the resolved
    /// user, and when no parent is given it uses the document's folder as the parent.
    /// </summary>
    private async Task sendServerEvent(string itemUri, string parentItemUri = null)
    {
        var isDoc = await provider.U.IsDoc(itemUri);
        // userId.Value is read without a check, so an ID is expected to be present.
        var userId = await provider.U.GetCurrentUserId();

        var data = new ServerEventItemUriDataDTO(userId.Value, httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri), httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, parentItemUri));
        if (isDoc)
        {
            provider.InvalidateDocCache(userResolverService.User, itemUri);
            data.ParentItemUri = data.ParentItemUri ?? httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri.GetFolderItemUri());
        }

        await notificationService.SendAsync(new IServerEventMessageDTO[]
        {
            new ServerEventMessageDTO { Item = isDoc ? ServerEventItemType.document : ServerEventItemType.folder, Action = ServerEventActionType.refresh, Data = data },
        });
    }

    /// <summary>
    /// Builds the share settings for one item from the general config defaults that match the
    /// item's folder and format. A null match falls back to an empty DefaultsDTO, so every setting
    /// takes its default below: most are allowed, anonymous sharing is not.
    /// </summary>
    private ShareConfigDTO getShareConfig(string itemUri, int formatId)
    {
        var defaults =
            GeneralConfigDefaults.GetDefaultForItemUri(configService.GeneralConfig, itemUri.GetFolderItemUri(), formatId) ??
            new DefaultsDTO();

        var itemContextShouldBeVisibleDto = defaults.GetShouldBeVisibleWithDefaults();

        // The client, attachment and PDF flags also need the matching item context key to be
        // visible; that key defaults to false, so a missing key disables the option even when the
        // config allows it.
        var shareConfigDTO = new ShareConfigDTO
        {
            ShareType = defaults.Share?.ShareType,
            IsCyroRelClientAllowed = itemContextShouldBeVisibleDto.GetValueAs(ItemContextKey.ShareExternalServer, false) && (defaults.Share?.IsCyroRelClientAllowed ?? true),
            IsCyroRelWebAllowed = defaults.Share?.IsCyroRelWebAllowed ?? true,
            IsAnonymAllowed = defaults.Share?.IsAnonymAllowed ?? false,
            IsLinkAllowed = defaults.Share?.IsLinkAllowed ?? true,
            IsShareAllowed = defaults.Share?.IsShareAllowed ?? true,
            IsDocSendAsAttachmentAllowed = itemContextShouldBeVisibleDto.GetValueAs(ItemContextKey.IsDocDownloadAllowed, false) && (defaults.Share?.IsDocSendAsAttachmentAllowed ?? true),
            IsDocSendAsPdfAllowed = itemContextShouldBeVisibleDto.GetValueAs(ItemContextKey.IsDocDownloadAllowed, false) && (defaults.Share?.IsDocSendAsPdfAllowed ?? true),
        };

        return shareConfigDTO;
    }

    /// <summary>
    /// Starts from all actions and only removes flags, so each check can narrow the result but
    /// never widen it. ACLs are intersected across items: for item 1 with A and B and item 2 with B
    /// and C, AllowedAcl is B. The share type is kept only if every item's config gives the same
    /// one.
    /// </summary>
    public async Task<ShareContextDTO> GetShareContext(string[] itemUris, int[] formatIds, CancellationToken cancellationToken = default)
    {
        var allowedActions = AllowedShareAction.All;
        List<ShareAccessControlListType> allowedAcl = null;
        ShareType? shareType = null;
        var isMixedShareType = false;

        var itemContext = await itemContextService.GetContextForShare(itemUris, formatIds, cancellationToken);
        var allowDownloadDocuments = itemContext.GetValueAs(ItemContextKey.IsDocDownloadAllowed, false);
        var allowSendAttachments = itemContext.GetValueAs(ItemContextKey.SendAttachments, false);
        var isCyroRelWebAllowed = itemContext.GetValueAs(ItemContextKey.ShareExternalWeb, false);
        // PDF needs the block flag to be unset and at least one of the two PDF generation keys to
        // be set.
        var allowPdf = !itemContext.GetValueAs(ItemContextKey.GenerateBlockPdf, false) && (itemContext.GetValueAs(ItemContextKey.GeneratePdf, false) || itemContext.GetValueAs(ItemContextKey.CreatePdfForAttachments, false));

        if (!allowSendAttachments)
        {
            // Attachment and Pdf both send files, so both depend on the send-attachments right.
            allowedActions &= ~(AllowedShareAction.Attachment | AllowedShareAction.Pdf);
        }

        if (!allowDownloadDocuments)
        {
            // Without download rights, Link is removed along with the two file-sending actions.
            allowedActions &= ~(AllowedShareAction.Link | AllowedShareAction.Attachment | AllowedShareAction.Pdf);
        }

        // Without external web access, sharing through the web is removed from the choices.
        if (!isCyroRelWebAllowed)
        {
            allowedActions &= ~AllowedShareAction.Web;
        }

        // The two external-user email actions are always removed, whatever the context or config
        // says.
        allowedActions &= ~(AllowedShareAction.EmailShareExternalUsersEmails | AllowedShareAction.EmailShareExternalUsersLink);

        // A null formatIds array gives every item format ID -1; a non-null one must have at least
        // as many entries as itemUris.
        foreach (var (itemUri, formatId, i) in itemUris.Select((itemUri, i) => (itemUri, formatIds?[i] ?? -1, i)))
        {
            var itemUriAcl = await GetShareAccessControlListTypes(itemUri, cancellationToken);
            allowedAcl = allowedAcl == null ? itemUriAcl.ToList() : allowedAcl.Where(acl => itemUriAcl.Contains(acl)).ToList();

            var shareConfigDTO = getShareConfig(itemUri, formatId);

            // The i > 0 guard skips the first item, whose comparison is against the initial null.
            // Example: configs giving X then Y mark the set as mixed, and ShareType is returned as
            // null.
            if (shareType != shareConfigDTO.ShareType && i > 0)
            {
                isMixedShareType = true;
            }

            shareType = shareConfigDTO.ShareType;

            if (!(shareConfigDTO.IsDocSendAsAttachmentAllowed ?? true))
            {
                allowedActions &= ~AllowedShareAction.Attachment;
            }

            if (!allowPdf || !(shareConfigDTO.IsDocSendAsPdfAllowed ?? true))
            {
                allowedActions &= ~AllowedShareAction.Pdf;
            }

            if (!(shareConfigDTO.IsCyroRelClientAllowed ?? true))
            {
                allowedActions &= ~AllowedShareAction.CopyCyroRelForExternalUsers;
            }

            if (!(shareConfigDTO.IsCyroRelWebAllowed ?? true))
            {
                allowedActions &= ~AllowedShareAction.Web;
            }

            // Link depends on the checks above: once neither CopyCyroRelForExternalUsers nor Web
            // remains, Link is removed as well, so these steps must stay in this order.
            if ((!allowedActions.HasFlag(AllowedShareAction.CopyCyroRelForExternalUsers) && !allowedActions.HasFlag(AllowedShareAction.Web)) || !(shareConfigDTO.IsLinkAllowed ?? true))
            {
                allowedActions &= ~AllowedShareAction.Link;
            }

            // DownloadAsEml is removed when sharing is disabled or when no ACL is common to all
            // items seen so far.
            if (!(shareConfigDTO.IsShareAllowed ?? true) || allowedAcl.Count == 0)
            {
                allowedActions &= ~AllowedShareAction.DownloadAsEml;
            }
        }

        return new ShareContextDTO
        {
            AllowedActions = allowedActions,
            AllowedAcl = allowedAcl.ToArray(),
            ShareType = !isMixedShareType ? shareType : null,
        };
    }

    /// <summary>
    /// Builds the share as an EML message stream from the request; no share is created.
    /// </summary>
    public Task<Stream> DownloadShare(ShareDTO shareRequest, CancellationToken cancellationToken = default)
    {
        return shareRequest.ToEmlStream(provider.U, principalService, cancellationToken);
    }
}
