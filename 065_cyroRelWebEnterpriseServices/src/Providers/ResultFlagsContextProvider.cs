/*
 * Computes which result actions (version, freeze, unfreeze, unlock, read-only toggles) to offer
 * for a document or folder item, as one provider in a chain that fills an ItemContextResponseDTO.
 * It needs ItemUri, IsDoc, IsReadOnly, FormatId and IS_SPECIAL_URL already present, and it runs
 * only when the ResultFlags context was requested for a non-root or special URL. Provide reads
 * those inputs, looks up per-URI visibility defaults from the general config, and then takes
 * either the document path or the folder path. Each path fetches the user's rights and combines
 * them with read-only state, the special-URL check and the visibility settings into the flags.
 */
using cyroRel.API;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Nornenia.Security;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Providers;

public class ResultFlagsContextProvider : AbstractContextProvider
{
    private readonly IProvider provider;
    private readonly IConfigService configService;

    public ResultFlagsContextProvider(IProvider provider, IConfigService configService)
    {
        this.provider = provider;
        this.configService = configService;
    }

    /// <summary>
    /// Both paths write every key listed here, so a caller sees all nine flags whichever branch
    /// runs.
    /// </summary>
    public override ICollection<ItemContextKey> Provides => new List<ItemContextKey>
    {
        ItemContextKey.IS_CAN_MAKE_VERSION,
        ItemContextKey.IS_RESULT_FOLDERITEM_FREEZE,
        ItemContextKey.IS_RESULT_FOLDERITEM_UNFREEZE,
        ItemContextKey.IS_RESULT_DOCUMENT_UNLOCK,
        ItemContextKey.IS_RESULT_DOCUMENT_FREEZE,
        ItemContextKey.IS_RESULT_DOCUMENT_UNFREEZE,
        ItemContextKey.IS_RESULT_DOCUMENT_READONLY,
        ItemContextKey.IS_RESULT_DOCUMENT_NOT_READONLY,
        ItemContextKey.IS_RESULT_FOLDERITEM_UNLOCK
    };

    public override ICollection<ItemContextKey> Requires => new List<ItemContextKey>
    {
        ItemContextKey.ItemUri,
        ItemContextKey.IsDoc,
        ItemContextKey.IsReadOnly,
        ItemContextKey.FormatId,
        ItemContextKey.IS_SPECIAL_URL
    };

    /// <summary>
    /// A root URI is skipped unless IS_SPECIAL_URL is true; for example, the root with
    /// IS_SPECIAL_URL false and ResultFlags requested gives false.
    /// </summary>
    public override bool ShouldProvide(ItemContexts contexts, ItemContextResponseDTO response)
    {
        ArgumentNullException.ThrowIfNull(contexts, nameof(contexts));
        ArgumentNullException.ThrowIfNull(response, nameof(response));
        return contexts.HasFlag(ItemContexts.ResultFlags)
               && (!response.GetValueAs<string>(ItemContextKey.ItemUri).IsRootUri() ||
                   response.GetValueAs(ItemContextKey.IS_SPECIAL_URL, false));
    }

    public override async Task<ItemContextResponseDTO> Provide(
        ItemContextResponseDTO response,
        ItemContextRequestDTO request,
        CancellationToken cancellationToken = default)
    {
        response = await base.Provide(response, request, cancellationToken);
        logger.LogTrace("{ns}.{method} ItemContexts.ResultFlags", nameof(ResultFlagsContextProvider), nameof(Provide));

        var uri = response.GetValueAs<string>(ItemContextKey.ItemUri);
        var isDocument = response.GetValueAs(ItemContextKey.IsDoc, false);
        var isReadOnly = response.GetValueAs(ItemContextKey.IsReadOnly, false);
        var formatId = response.GetValueAs(ItemContextKey.FormatId, 0);
        // The special-URL state is recomputed from the URI itself here rather than read from the
        // IS_SPECIAL_URL key that ShouldProvide used.
        var isSpecialUrl = uri.IsSpecialUrl();
        // The config lookup uses the item's folder URI and format; when no default matches, an
        // empty DefaultsDTO still yields a visibility set through GetShouldBeVisibleWithDefaults.
        var shouldBeVisible =
            (configService.GeneralConfig.GetDefaultForItemUri(uri.GetFolderItemUri(), formatId) ??
             new DefaultsDTO()).GetShouldBeVisibleWithDefaults();
        // Unlike the other flags, a missing IS_CAN_MAKE_VERSION entry reads as true, so versioning
        // is offered unless the item is special or read-only or the config hides it.
        response[ItemContextKey.IS_CAN_MAKE_VERSION] =
            !isSpecialUrl && !isReadOnly && shouldBeVisible.GetValueAs(ItemContextKey.IS_CAN_MAKE_VERSION, true);
        if (isDocument)
        {
            await ApplyDocumentDefaults(response, uri, isReadOnly, isSpecialUrl, shouldBeVisible);
        }
        else
        {
            await ApplyFolderDefaults(response, uri, isReadOnly, isSpecialUrl, shouldBeVisible);
        }

        return response;
    }

    /// <summary>
    /// Sets the flags for a document from its own rights, as returned by
    /// Security_GetDocumentRights.
    /// </summary>
    private async Task ApplyDocumentDefaults(
        ItemContextResponseDTO response,
        string itemUri,
        bool isReadOnly,
        bool isSpecialUrl,
        ItemContextShouldBeVisibleDTO shouldBeVisible)
    {
        // Special URLs skip the rights call entirely and only log at information level, so every
        // rights-based flag below comes out false for them.
        var folderRights =
            isSpecialUrl
                ? null
                : await provider.U.Security_GetDocumentRights(itemUri);
        if (isSpecialUrl)
        {
            logger.LogInformation(
                "{ns}.{method} Cannot check document rights for special url {itemUri}",
                nameof(ResultFlagsContextProvider),
                nameof(ApplyDocumentDefaults),
                itemUri);
        }
        else if (folderRights.OperationResult == default ||
                 folderRights.Result is null)
        {
            logger.LogError(
                folderRights?.Exception,
                "{ns}.{method} Cannot check document rights of {itemUri}",
                nameof(ResultFlagsContextProvider),
                nameof(ApplyDocumentDefaults),
                itemUri);
        }

        // When the lookup returned nothing, the rights fall back to NoAccess, and the flags are
        // still computed and written instead of the method failing.
        var documentRights = folderRights?.Result?.Rights ?? DocumentRights.NoAccess;
        // The unlock flag requires a writable, non-special document, the Lock right and a visible
        // config entry; for example, a read-only document with Lock gives false.
        var toBeBlocked = !isSpecialUrl && !isReadOnly &&
                          documentRights.HasFlag(
                              DocumentRights.Lock) &&
                          shouldBeVisible.GetValueAs(ItemContextKey.IS_RESULT_DOCUMENT_UNLOCK, false);
        var toBeFrozen = !isSpecialUrl && documentRights.HasFlag(
                             DocumentRights.Freeze) &&
                         shouldBeVisible.GetValueAs(ItemContextKey.IS_RESULT_DOCUMENT_FREEZE, false);
        var toBeUnFrozen = !isSpecialUrl && documentRights.HasFlag(
                               DocumentRights.UnFreeze) &&
                           shouldBeVisible.GetValueAs(ItemContextKey.IS_RESULT_DOCUMENT_UNFREEZE, false);
        // The read-only and not-read-only flags test opposite values of isReadOnly, so at most one
        // of them can be true for a given item.
        var toBeMarkedAsReadOnly = !isSpecialUrl && !isReadOnly && documentRights.HasFlag(
                                       DocumentRights.ModifyAllowed) &&
                                   shouldBeVisible.GetValueAs(ItemContextKey.IS_RESULT_DOCUMENT_READONLY, false);
        var toBeUnmarkedAsReadOnly = !isSpecialUrl && isReadOnly && documentRights.HasFlag(
                                         DocumentRights.ModifyAllowed) &&
                                     shouldBeVisible.GetValueAs(
                                         ItemContextKey.IS_RESULT_DOCUMENT_NOT_READONLY,
                                         false);

        response[ItemContextKey.IS_RESULT_DOCUMENT_UNLOCK] = toBeBlocked;
        response[ItemContextKey.IS_RESULT_DOCUMENT_FREEZE] = toBeFrozen;
        response[ItemContextKey.IS_RESULT_DOCUMENT_UNFREEZE] = toBeUnFrozen;
        response[ItemContextKey.IS_RESULT_DOCUMENT_READONLY] = toBeMarkedAsReadOnly;
        response[ItemContextKey.IS_RESULT_DOCUMENT_NOT_READONLY] = toBeUnmarkedAsReadOnly;
        // The folder-item unlock flag depends only on the config visibility, with no rights or
        // special-URL check.
        response[ItemContextKey.IS_RESULT_FOLDERITEM_UNLOCK] = shouldBeVisible.GetValueAs(
            ItemContextKey.IS_RESULT_FOLDERITEM_UNLOCK,
            false);
    }

    /// <summary>
    /// Sets the flags for a folder item from Security_GetFolderRights, whose result carries both a
    /// folder-item right list and a document right list.
    /// </summary>
    private async Task ApplyFolderDefaults(
        ItemContextResponseDTO response,
        string itemUri,
        bool isReadOnly,
        bool isSpecialUrl,
        ItemContextShouldBeVisibleDTO shouldBeVisible)
    {
        var folderRights = isSpecialUrl ? null : await provider.U.Security_GetFolderRights(itemUri);
        if (isSpecialUrl)
        {
            logger.LogInformation(
                "{ns}.{method} Cannot check folder/document rights for special url {itemUri}",
                nameof(ResultFlagsContextProvider),
                nameof(ApplyFolderDefaults),
                itemUri);
        }
        else if (folderRights.OperationResult == default ||
                 folderRights.Result is null)
        {
            logger.LogError(
                folderRights.Exception,
                "{ns}.{method} Cannot check folder/document rights of {itemUri}",
                nameof(ResultFlagsContextProvider),
                nameof(ApplyFolderDefaults),
                itemUri);
        }

        // Document-level flags on this path use the document right list inside the folder result,
        // and folder-item flags use the folder-item list; either falls back to NoAccess when
        // absent.
        var documentRights = folderRights?.Result?.DocumentRightList?.Rights ?? DocumentRights.NoAccess;
        var folderItemRights = folderRights?.Result?.FolderItemRightList?.Rights ?? FolderRights.NoAccess;

        // The freeze flag for a folder item is driven only by the Freeze right, special URL and
        // read-only state, with no visibility setting consulted.
        response[ItemContextKey.IS_RESULT_FOLDERITEM_FREEZE] = !isSpecialUrl && !isReadOnly &&
                                                               folderItemRights.HasFlag(
                                                                   FolderRights.Freeze);
        // The unfreeze flag also tests the Freeze right and additionally requires its visibility
        // entry to be true.
        response[ItemContextKey.IS_RESULT_FOLDERITEM_UNFREEZE] = !isSpecialUrl && !isReadOnly &&
                                                                 folderItemRights.HasFlag(FolderRights.Freeze) &&
                                                                 shouldBeVisible.GetValueAs(
                                                                     ItemContextKey.IS_RESULT_FOLDERITEM_UNFREEZE,
                                                                     false);
        // The document flags below follow the same rules as ApplyDocumentDefaults, so a document
        // and a folder with equal rights and settings get equal values for them.
        response[ItemContextKey.IS_RESULT_DOCUMENT_UNLOCK] = !isSpecialUrl && !isReadOnly &&
                                                             documentRights.HasFlag(
                                                                 DocumentRights.Lock) &&
                                                             shouldBeVisible.GetValueAs(
                                                                 ItemContextKey.IS_RESULT_DOCUMENT_UNLOCK,
                                                                 false);
        response[ItemContextKey.IS_RESULT_DOCUMENT_FREEZE] = !isSpecialUrl &&
                                                             documentRights.HasFlag(
                                                                 DocumentRights.Freeze) &&
                                                             shouldBeVisible.GetValueAs(
                                                                 ItemContextKey.IS_RESULT_DOCUMENT_FREEZE,
                                                                 false);
        response[ItemContextKey.IS_RESULT_DOCUMENT_UNFREEZE] = !isSpecialUrl &&
                                                               documentRights.HasFlag(
                                                                   DocumentRights.UnFreeze) &&
                                                               shouldBeVisible.GetValueAs(
                                                                   ItemContextKey.IS_RESULT_DOCUMENT_UNFREEZE,
                                                                   false);
        response[ItemContextKey.IS_RESULT_DOCUMENT_READONLY] = !isSpecialUrl && !isReadOnly &&
                                                               documentRights.HasFlag(DocumentRights.ModifyAllowed) &&
                                                               shouldBeVisible.GetValueAs(
                                                                   ItemContextKey.IS_RESULT_DOCUMENT_READONLY,
                                                                   false);
        response[ItemContextKey.IS_RESULT_DOCUMENT_NOT_READONLY] = !isSpecialUrl && isReadOnly &&
                                                                   documentRights.HasFlag(DocumentRights.ModifyAllowed) &&
                                                                   shouldBeVisible.GetValueAs(
                                                                       ItemContextKey.IS_RESULT_DOCUMENT_NOT_READONLY,
                                                                       false);
        // As on the document path, this flag comes straight from the config visibility.
        response[ItemContextKey.IS_RESULT_FOLDERITEM_UNLOCK] = shouldBeVisible.GetValueAs(
            ItemContextKey.IS_RESULT_FOLDERITEM_UNLOCK,
            false);
    }

    private static readonly ILogger logger = Log.ForContext<ResultFlagsContextProvider>();
}
