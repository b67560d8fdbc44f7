/*
 * Handles document operations for a web API on top of a hierarchy provider: creating documents
 * from uploads or templates, changing content and classification fields, deleting and restoring,
 * versions, locks, links, forms, downloads, and Office or cloud open links. Most methods call
 * provider.U and turn a Failure result into a logged false, a null or an ApiException. After a
 * change they publish a server event through notificationService so clients can refresh, with item
 * URIs secured for the current HTTP context. Creating and saving forms share one pattern: a public
 * method loads the ElementFormat and the folder or document, takes a global distributed lock when
 * the format enables the ExtraDocumentAttributes plugin, and then calls a private Execute method.
 * That method applies the IP fields, with the two EA rounds placed around them. Documents are read
 * through provider.GetDoc for the current user, and that cache is invalidated after content,
 * attribute, lock and unlock changes.
 */
using System.Runtime.CompilerServices;
using System.Security.Claims;
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Enricher;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using cyroRel.Web.EnterpriseServices.Helpers;
using cyroRel.Web.Secure.DI;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.WCF;

namespace cyroRel.Web.EnterpriseServices.Services;

/// <summary>
/// Keeps no request state of its own beyond the injected services; the current user is read from
/// userResolverService each time User is accessed.
/// </summary>
public class DocumentService : IDocumentService
{
    /// <summary>
    /// A single static logger is shared by all instances; it is tagged with this class as its
    /// source context.
    /// </summary>
    private static readonly Serilog.ILogger logger = Serilog.Log.ForContext<DocumentService>();

    private readonly IProvider provider;

    private readonly IConfigService configService;

    private readonly INotificationService notificationService;

    private readonly IPlugins plugins;

    private readonly ISecureParamsHandler secureParamsHandler;

    private readonly IUserResolverService userResolverService;

    private readonly IHttpContextAccessor httpContextAccessor;

    /// <summary>
    /// After construction this holds only the enrichers of the Document type, so GetNewDocForm
    /// never runs folder or other enrichers.
    /// </summary>
    protected readonly IEnumerable<IFormEnricher> formEnrichers;

    /// <summary>
    /// Used only for the lock named lock:global:legacy-ea-statics, which CreateNewDoc and
    /// SaveDocForm both take, so EA creates and EA saves wait on one another across the whole
    /// application.
    /// </summary>
    private readonly Foundatio.Lock.ILockProvider lockProvider;

    /// <summary>
    /// Maps a lowercase file extension, with its leading dot, to the Office URI scheme that opens
    /// it. The dictionary uses the default case-sensitive comparer, so lookups lowercase the
    /// extension first: ".DOCX" only matches once it has become ".docx".
    /// </summary>
    private readonly Dictionary<string, string> OfficeUriSchemeMapping = new()
    {
        { ".doc", "ms-word" },
        { ".docm", "ms-word" },
        { ".docx", "ms-word" },
        { ".dot", "ms-word" },
        { ".dotm", "ms-word" },
        { ".dotx", "ms-word" },
        { ".odt", "ms-word" },
        { ".rtf", "ms-word" },
        { ".csv", "ms-excel" },
        { ".ods", "ms-excel" },
        { ".xls", "ms-excel" },
        { ".xlsb", "ms-excel" },
        { ".xlsm", "ms-excel" },
        { ".xlsx", "ms-excel" },
        { ".xlt", "ms-excel" },
        { ".xltx", "ms-excel" },
        { ".xltm", "ms-excel" },
        { ".odp", "ms-powerpoint" },
        { ".pot", "ms-powerpoint" },
        { ".potm", "ms-powerpoint" },
        { ".potx", "ms-powerpoint" },
        { ".pps", "ms-powerpoint" },
        { ".ppsm", "ms-powerpoint" },
        { ".ppsx", "ms-powerpoint" },
        { ".ppt", "ms-powerpoint" },
        { ".pptm", "ms-powerpoint" },
        { ".pptx", "ms-powerpoint" }
    };

    public DocumentService(ISecureParamsHandler secureParamsHandler, IProvider provider, IConfigService configService, INotificationService notificationService, IPlugins plugins, IUserResolverService userResolverService, IHttpContextAccessor httpContextAccessor
        , IEnumerable<IFormEnricher> formEnrichers, Foundatio.Lock.ILockProvider lockProvider
    )
    {
        this.secureParamsHandler = secureParamsHandler;
        this.provider = provider;
        this.configService = configService;
        this.notificationService = notificationService;
        this.plugins = plugins;
        this.userResolverService = userResolverService;
        this.httpContextAccessor = httpContextAccessor;
        // OfTypes narrows the injected enrichers to FormEnricherType.Document once, rather than
        // filtering on every form request.
        this.formEnrichers = formEnrichers.OfTypes(FormEnricherType.Document);
        this.lockProvider = lockProvider;
    }

    /// <summary>
    /// Resolved on each access, so every provider call below runs as the user of the current
    /// request.
    /// </summary>
    protected ClaimsPrincipal User => userResolverService.User;

    /// <summary>
    /// Goes through provider.GetDoc, the per-user cached path, rather than provider.U;
    /// InvalidateDocCache calls elsewhere keep its result current.
    /// </summary>
    protected Task<HierarchyDocument?> GetDoc(string itemUri)
    {
        return provider.GetDoc(User, itemUri);
    }

    public Task<bool> IsDoc(string itemUri, CancellationToken cancellationToken = default)
    {
        return provider.U.IsDoc(itemUri);
    }

    /// <summary>
    /// A null docItemUri gives a completed task holding null, because of the null-conditional call;
    /// nothing is fetched from the server.
    /// </summary>
    public Task<string?> GetFolderItemUri(string docItemUri, CancellationToken cancellationToken = default)
    {
        return Task.FromResult(docItemUri?.GetFolderItemUri());
    }

    /// <summary>
    /// Creates a document from a server-side DocTemplate. The server first builds the file. Its
    /// first content is downloaded to a temp file, and that file is archived through CreateNewDoc
    /// with the same field values. When the template defines an automatic ID, the stored counter is
    /// incremented afterwards. The method returns false only if the server-side template call
    /// fails; template errors and download failures throw ApiException.
    /// </summary>
    public async Task<bool> CreateNewDocFromTemplate([FromBody] CreateNewItemRequestDTO dto, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(dto);
        logger.LogMethodTrace("{method} {@dto}", nameof(CreateNewDocFromTemplate), dto);

        // The generator is created before the template request so that its Source can be sent with
        // it, and it is initialized afterwards from the AutoId the server returns.
        var autoIdGenerator = new cyroRel.API.HierarchyProvider.AutoIdGeneratorFactory(provider.U).Create();

        // The target name must come from the "$NAME$" entry of the converted values. A request
        // without that key fails at once, before any server call.
        if (!dto.Values.ConvertFromDTO().TryGetValue("$NAME$", out var tmp))
        {
            throw new ApiException(LoggingEvents.InvalidInput, 500, "Missing target Document name!");
        }
        var targetDocumentName = tmp.ToString();

        var createNewDocRequestDTO = new CreateDocumentRequest
        {
            DocTemplateId = dto.TemplateId,
            TargetDocumentName = targetDocumentName,
            TargetElementItemUri = dto.ItemUri,
            DetailedErrorMessages = true,
            AutoIdSource = autoIdGenerator.Source,
        };
        // DetailedErrorMessages is set so that the Errors list checked below carries specific
        // messages.
        var t = await provider.U.DocTemplate_CreateDocumentAsync(createNewDocRequestDTO);
        if (t.OperationResult != HierarchyProviderOperationResult.Success)
        {
            logger.LogError(t.Exception, $"Could not {nameof(IDocTemplateProvider.DocTemplate_CreateDocumentAsync)}()");
            return false;
        }
        var documentTemplateCreationRequest = t.Result;
        // A call that succeeds can still report template errors in its result; these are logged in
        // full and turned into a generic ApiException for the client.
        if (ErrorValuesList.Create(documentTemplateCreationRequest?.Errors).HasErrors)
        {
            logger.LogError(documentTemplateCreationRequest.Errors.ToStringEx());
            throw new ApiException(LoggingEvents.ServerError, 500, "Errors while creating DocTemplate on server!");
        }

        // The generator must be initialized from the returned AutoId before HasValue and
        // NumberExtraField are read after the document has been created.
        await autoIdGenerator.Initialize(documentTemplateCreationRequest?.AutoId);
        // Path.GetTempFileName creates an empty file on disk and returns its path. The download
        // writes into that file, and its result carries the path that is opened below.
        var tempFileHandle = Path.GetTempFileName();
        var downloadResult = await provider.U.DownloadFirstContentInfoTempFileAsync(documentTemplateCreationRequest.NorneniaFileHandle, tempFileHandle, fileSize: 0L, cancelToken: cancellationToken);
        if (downloadResult.OperationResult != HierarchyProviderOperationResult.Success)
        {
            logger.LogError(downloadResult.Exception, "Could not download first content info of Document \"{targetDocumentName}\" created from DocTemplate \"{templateId}\"!", targetDocumentName, dto.TemplateId);
            throw new ApiException(LoggingEvents.ServerError, 500, "Error while fetching Document created from DocTemplate Document!");
        }

        // CreateNewDoc only needs the stream for its Name and Length, and it closes the stream
        // itself; the using declaration disposes it again once this method ends.
        using var stream = new FileStream(downloadResult.Result, FileMode.Open, FileAccess.Read);

        // Only ItemUri and Values are copied into the new request, so KeepOriginalFilename keeps
        // its default in this path.
        var success = await CreateNewDoc(targetDocumentName, new CreateNewDocRequestDTO
        {
            ItemUri = dto.ItemUri,
            Values = dto.Values
        }, stream, cancellationToken);
        if (success)
        {
            // CreateNewDoc has already sent a document event with the folder as its parent; this
            // extra event names dto.ItemUri itself, with no parent.
            await sendEvent(dto.ItemUri, null, ServerEventItemType.document, ServerEventActionType.add);

            // The counter moves on only after the document was created. Example: a stored value of
            // 41 is saved as 42 through Element_ModifyAsync. If that save fails it is only logged,
            // and the method still returns true.
            if (autoIdGenerator.HasValue)
            {
                autoIdGenerator.NumberExtraField.Value++;

                var resModifyElement = await provider.U.Element_ModifyAsync(autoIdGenerator.HierarchyElement);
                if (resModifyElement.OperationResult == HierarchyProviderOperationResult.Failure)
                {
                    logger.LogError(resModifyElement.Exception, "Could not update autoid at {itemUri} named {numberExtraField}", autoIdGenerator.HierarchyElement.ItemUri, autoIdGenerator.Source.NumberExtraField);
                }
            }
        }
        return success;
    }

    /// <summary>
    /// Archives an uploaded file under the folder that dto.ItemUri names. Only the file path and
    /// size are taken from content, and the stream is closed before the server reads that path, so
    /// the file must stay on disk until this call ends. The parent element and its format are
    /// loaded in parallel. If the format enables ExtraDocumentAttributes, the work runs under the
    /// global EA lock, and ExecuteCreateNewDoc does the rest.
    /// </summary>
    public async Task<bool> CreateNewDoc(string? fileName, CreateNewDocRequestDTO dto, FileStream content, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(content);
        ArgumentNullException.ThrowIfNull(dto);
        ArgumentNullException.ThrowIfNull(fileName);
        logger.LogMethodTrace("{method} {@dto}", nameof(CreateNewDoc), dto);

        string? localPath = null!;
        long fileSize = 0;

        // Name and Length are read before Close because a closed FileStream no longer reports its
        // length.
        localPath = content.Name;
        fileSize = content.Length;
        content.Close();

        logger.LogTrace("{ns}.{method} parsing itemUri '{itemUri}'", nameof(DocumentService), nameof(CreateNewDoc), dto.ItemUri);
        // The item URI is parsed only to reject bad input early with an ApiException; the string
        // form is what is sent to the provider.
        ItemURI? itemURI = null;
        try
        {
            itemURI = new ItemURI(dto.ItemUri);
        }
        catch (Exception ex)
        {
            throw new ApiException(LoggingEvents.InvalidInput, ex, $"Cannot parse: {dto.ItemUri}");
        }

        logger.LogTrace("{ns}.{method} getting parent folder", nameof(DocumentService), nameof(CreateNewDoc));
        // Both lookups are started before either is awaited, so the two round trips overlap;
        // WhenAll also means .Result below does not block.
        var folderTask = provider.U.Element_GetAsync(dto.ItemUri);
        var elementFormatTask = provider.U.GetFormat((string)itemURI);
        await Task.WhenAll(elementFormatTask, folderTask);
        var folder = folderTask.Result;
        var elementFormat = elementFormatTask.Result;
        // A Failure result or a missing element both end here with a NotFound ApiException, since
        // a document cannot be created without its parent element.
        if (folder.OperationResult == HierarchyProviderOperationResult.Failure || folder.Result == null)
        {
            throw new ApiException(LoggingEvents.NotFound, folderTask.Exception, $"Could not get folder {dto.ItemUri}");
        }

        // The linked source cancels when the caller cancels or after one minute, whichever comes
        // first. It bounds only the wait for the lock; the work itself receives the caller's
        // token.
        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        cancellationTokenSource.CancelAfter(TimeSpan.FromMinutes(1));

        try
        {
            if (ItemFields.TryGetPluginInfo("ExtraDocumentAttributes", elementFormat, out _))
            {
                // NOTE: We use a Lock to avoid multiple documents with ea statics to be created at the same time and override each other.
                // ea statics are stored in the tFileIndex table and the server currently has a bug where it executes
                // > select * from tFileIndex
                // instead of
                // > select * from tFileIndex where FileName = '{document.WebDavName}'
                // and uses the first row

                await using var lck = await lockProvider.AcquireAsync("lock:global:legacy-ea-statics", TimeSpan.FromSeconds(30), true, cancellationTokenSource.Token);
                // AcquireAsync waits until the linked token cancels. The 30-second span is how
                // long the lock lives if it is never released, and the true flag releases it when
                // lck is disposed at the end of this block, after ExecuteCreateNewDoc completes. A
                // null result means the wait ended without the lock.
                if (lck == null)
                {
                    throw new OperationCanceledException("Could not acquire lock for creating document with ExtraAttributes plugin");
                }

                return await ExecuteCreateNewDoc(fileName, fileSize, localPath, elementFormat, folder.Result, dto, true, cancellationToken);
            }

            // Formats without the EA plugin skip the lock entirely, so plain creates can run in
            // parallel.
            return await ExecuteCreateNewDoc(fileName, fileSize, localPath, elementFormat, folder.Result, dto, false, cancellationToken);
        }
        catch (OperationCanceledException e)
        {
            // Reached both for a failed lock wait and for any cancellation raised inside the
            // create; the warning is logged and the exception rethrown unchanged.
            logger.LogWarning("Timed out waiting for lock");
            throw;
        }
    }

    /// <summary>
    /// Builds the HierarchyDocument, fills it from the submitted values and archives it. With hasEa
    /// set it runs EA field updates before and after the server create. It then reloads the stored
    /// document, adds it to the user's recent items and publishes an add event. Any provider
    /// failure during creation is thrown rather than returned, so the method returns only true.
    /// </summary>
    private async Task<bool> ExecuteCreateNewDoc(string? fileName, long fileSize, string localPath, ElementFormat elementFormat, HierarchyElement element, CreateNewDocRequestDTO dto, bool hasEa, CancellationToken cancellationToken = default)
    {
        logger.LogTrace("{ns}.{method} creating hierarchyDocument", nameof(DocumentService), nameof(CreateNewDoc));
        // The template already holds the current user as creator and modifier with the current
        // timestamps; the lines below set the name and size fields.
        HierarchyDocument doc = getHierarchyDocumentTemplate();
        doc.WebDavName = fileName;
        doc.ImportName = fileName;
        doc.FileSize = fileSize;
        // The extension comes from the uploaded file name, e.g. "scan.PDF" gives ".PDF", with its
        // case kept.
        doc.Extension = System.IO.Path.GetExtension(fileName);

        logger.LogTrace("{ns}.{method} parsing ipFields", nameof(DocumentService), nameof(CreateNewDoc));
        // UpdateIPFields may replace WebDavName from the form values, and it returns the document
        // that all later steps use.
        doc = (await ItemFields.UpdateIPFields(dto.Values, elementFormat, doc, dto.KeepOriginalFilename, cancellationToken)) as HierarchyDocument;

        // A name with no dot gets the upload's extension. Example: fields give "Invoice 42" and
        // the upload is "scan.pdf", so the stored name becomes "Invoice 42.pdf". A name that
        // already contains any dot is left as it is.
        if (!doc.WebDavName.Contains('.', StringComparison.OrdinalIgnoreCase))
        {
            doc.WebDavName += System.IO.Path.GetExtension(fileName);
        }

        // round 1 for update ea extensions
        if (hasEa)
        {
            logger.LogTrace("{ns}.{method} update EAFields (first round)", nameof(DocumentService), nameof(CreateNewDoc));
            // This round runs before the document exists on the server, with the last flag false;
            // the second round after creation passes true.
            await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, doc, false, cancellationToken);
        }

        logger.LogTrace("{ns}.{method} check filename uniqueness", nameof(DocumentService), nameof(CreateNewDoc));
        // Done after every field has been applied, so the name that is checked is the final one;
        // the provider may return a changed name when it is already taken in the folder.
        doc.WebDavName = await provider.U.CheckNameUniqueness(true, dto.ItemUri, doc.WebDavName, true);

        logger.LogTrace("{ns}.{method} archiving", nameof(DocumentService), nameof(CreateNewDoc));
        // The server reads the file from localPath here. This is why CreateNewDoc only closes the
        // upload stream and does not remove the file.
        var result = await provider.U.Document_CreateAsync(doc, localPath, element, false);

        // Unlike most methods here, a failure is rethrown as the provider's own exception and not
        // wrapped in an ApiException.
        if (result.OperationResult == HierarchyProviderOperationResult.Failure || result.Result == null)
        {
            throw result.Exception;
        }

        logger.LogTrace("{ns}.{method} retrieving new document under '{itemUri}'", nameof(DocumentService), nameof(CreateNewDoc), result.Result.ItemUri);
        // The document is reloaded so that the second EA round, the recent entry and the event use
        // the server-assigned ItemUri and stored values, not the local template.
        doc = await GetDoc(result.Result.ItemUri);

        // round 2 for update ea extensions
        if (hasEa)
        {
            logger.LogTrace("{ns}.{method} update EAFields (second round)", nameof(DocumentService), nameof(CreateNewDoc));
            await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, doc, true, cancellationToken);
        }

        // This runs after the create, so failures here never undo it; addToRecent only logs its
        // errors.
        await addToRecent(doc.ItemUri, doc.WebDavName);

        await sendDocumentEvent(doc.ItemUri, ServerEventActionType.add);

        return true;
    }

    /// <summary>
    /// Replaces a document's file content and keeps its attributes. The upload's path and size are
    /// taken and the stream is closed before the server reads the path. The stored name takes on
    /// the new file's extension, the doc cache is invalidated, and a modify event is sent.
    /// </summary>
    public async Task<bool> ModifyDoc(string? fileName, string itemUri, FileStream content, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(content);
        ArgumentNullException.ThrowIfNull(itemUri);
        ArgumentNullException.ThrowIfNull(fileName);
        logger.LogMethodTrace("{method} {filename} {itemUri}", nameof(ModifyDoc), fileName, itemUri);

        string localPath = content.Name;
        long fileSize = content.Length;
        content.Close();

        var doc = await GetDoc(itemUri);
        // The extension is compared without regard to case. Example: stored "Report.docx" with
        // upload "draft.pdf" becomes "Report.pdf", while an upload "x.DOCX" keeps "Report.docx"
        // unchanged; only the extension changes, never the base name.
        if (!Path.GetExtension(doc.WebDavName).Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase))
        {
            // change extensions, remove old extension, add new
            doc.WebDavName = Path.GetFileNameWithoutExtension(doc.WebDavName) + Path.GetExtension(fileName);
        }
        doc.FileSize = fileSize;

        // This assignment replaces the name built above with a uniqueness-checked form of
        // that name.
        doc.WebDavName = await provider.U.CheckNameUniqueness(true, itemUri, doc.WebDavName, false);

        // Content and attributes go in one call, so the new FileSize and name are stored together
        // with the file from localPath.
        var result = await provider.U.Document_ModifyContentAndAttributesAsync(doc, localPath);
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw result.Exception ?? new Exception("Unknown upload error!");
        }

        // Without this, later GetDoc calls for this user could still return the old size and name
        // from the cache.
        provider.InvalidateDocCache(User, itemUri);

        await sendDocumentEvent(itemUri, ServerEventActionType.modify);

        return true;
    }

    /// <summary>
    /// Removes either a link or a real document, depending on the item URI. A link entry deletes
    /// only the Copy link between its source and target; any other URI deletes the document through
    /// Document_DeleteAsync. Failures are logged and return false, and success sends a delete
    /// event.
    /// </summary>
    public async Task<bool> DeleteDoc(string itemUri, CancellationToken cancellationToken = default)
    {
        var itemURI = new ItemURI(itemUri);
        // Only URIs that point at the link itself take this branch; an ordinary document URI is
        // deleted as a document.
        if (itemURI.IsLinkItselve)
        {
            var linkSourceItemUri = itemURI.GetLinkedItemUri();
            var linkTargetItemUri = itemURI.Clone();
            // strip the link specific part, as the linkprovider is not idemt about it
            linkTargetItemUri.EidLink = null;

            // The source and target are passed as strings and the link type is fixed to Copy, the
            // same type TransferDoc uses to create links.
            var linkResult = await provider.U.ItemLink_DeleteAsync((string)linkSourceItemUri, (string)linkTargetItemUri, ItemLinkType.Copy);
            if (linkResult.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogError(LoggingEvents.DeletionNotPossible, linkResult.Exception, "Could not delete document link {itemUri}", itemUri);
                return false;
            }
        }
        else
        {
            // The provider takes a list; one URI is wrapped so that the same batch call serves a
            // single document.
            var result = await provider.U.Document_DeleteAsync(new List<string>
            {
                itemUri
            });
            if (result.OperationResult == HierarchyProviderOperationResult.Failure)
            {
                logger.LogError(LoggingEvents.DeletionNotPossible, result.Exception, "Could not delete document {itemUri}", itemUri);
                return false;
            }
        }

        // The event goes out only after one of the branches above succeeded; both failure paths
        // have already returned false.
        await sendDocumentEvent(itemUri, ServerEventActionType.delete);
        return true;
    }

    /// <summary>
    /// Purges a document from the recycle bin. Only the first item of the result is inspected. An
    /// item still under protection returns false with its ProtectedUntil logged, and any other item
    /// counts as success. On success a modify event is sent for the "recycleddocuments" item so
    /// that recycle-bin views reload.
    /// </summary>
    public async Task<bool> DeleteDocDefinite(string itemUri, CancellationToken cancellationToken = default)
    {
        var result = await provider.U.Document_DeleteDefiniteAsync(new List<string>
        {
            itemUri
        });
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogError(LoggingEvents.DeletionNotPossible, result.Exception, "Could not definitely delete document {itemUri}", itemUri);
            return false;
        }

        // A purge request can succeed at the transport level but still be refused per item, so the
        // item type decides the result, not only OperationResult.
        switch (result.Result.Items.FirstOrDefault())
        {
            case DocumentDeleteResult.FailedPurgedItem failedPurgedItem:
                logger.LogWarning(LoggingEvents.DeletionNotPossible, "Could not definitely delete document {itemUri} protected until {protectedUntil}", itemUri, failedPurgedItem.ProtectedUntil);
                return false;
            case DocumentDeleteResult.PurgedItem item:
                break;
            default:
                logger.LogDebug("Unknown result type {type} while definitely deleting document", "item");
                break;
        }

        // The parent argument "recycleddocuments" is used as is, with no folder lookup.
        await sendEvent(itemUri, "recycleddocuments", ServerEventItemType.document, ServerEventActionType.modify);
        return true;
    }

    /// <summary>
    /// Undeletes one document. On success it sends a restore event for the document under its
    /// folder and a modify event for "recycleddocuments", so both the folder view and the
    /// recycle-bin view refresh.
    /// </summary>
    public async Task<bool> RestoreDoc(RestoreItemRequestDTO request, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(request);

        var result = await provider.U.Document_UnDeleteElementAsync(new List<string>
        {
            request.ItemUri
        });
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogError(LoggingEvents.DeletionNotPossible, result.Exception, "Could not restore document {request}", request);
            return false;
        }

        await sendDocumentEvent(request.ItemUri, ServerEventActionType.ReStore);
        await sendEvent("recycleddocuments", null, ServerEventItemType.document, ServerEventActionType.modify);

        return true;
    }

    /// <summary>
    /// Builds a folder URI by parsing the document URI, clearing its TextEid and converting it back
    /// to a string.
    /// </summary>
    private string getFolderItemUri(string docItemUri)
    {
        return (string)(new ItemURI(docItemUri)
        {
            TextEid = null
        });
    }

    /// <summary>
    /// Saves the classification form of an existing document. The document and its format are
    /// loaded in parallel, and the submitted Etag is checked before any change. If the format
    /// enables ExtraDocumentAttributes, the save then runs under the same global EA lock that
    /// CreateNewDoc uses, and ExecuteSaveDocForm does the rest.
    /// </summary>
    public async Task<bool> SaveDocForm(SaveFormRequestDTO dto, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(dto);
        logger.LogMethodTrace("{method} {@dto}", nameof(SaveDocForm), dto);

        var elementFormatTask = provider.U.GetFormat(dto.ItemUri);
        var docTask = provider.GetDoc(User, dto.ItemUri);
        await Task.WhenAll(elementFormatTask, docTask);
        var doc = docTask.Result;
        var elementFormat = elementFormatTask.Result;

        // This is an optimistic concurrency check: the client's Etag must match the document as it
        // is now, so a form built from an older state is rejected before any field is written.
        cyroRel.Web.EnterpriseServices.Extensions.HierarchyProviderExtensions.CheckEtag(doc, dto.Etag, doc.WebDavName);

        using var cancellationTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // The one-minute limit, as in CreateNewDoc, bounds only the wait for the lock below.
        cancellationTokenSource.CancelAfter(TimeSpan.FromMinutes(1));

        try
        {
            if (ItemFields.TryGetPluginInfo("ExtraDocumentAttributes", elementFormat, out _))
            {
                // NOTE: We use a Lock to avoid multiple documents with ea statics to be created at the same time and override each other.
                // ea statics are stored in the tFileIndex table and the server currently has a bug where it executes
                // > select * from tFileIndex
                // instead of
                // > select * from tFileIndex where FileName = '{document.WebDavName}'
                // and uses the first row
                await using var lock1 = await lockProvider.AcquireAsync("lock:global:legacy-ea-statics", TimeSpan.FromSeconds(30), true, cancellationTokenSource.Token);
                // A null lock1 means the wait ended without the lock; it becomes the same
                // OperationCanceledException that the catch below logs and rethrows.
                if (lock1 == null)
                {
                    throw new OperationCanceledException("Could not acquire lock for saving document with ExtraAttributes plugin");
                }

                return await ExecuteSaveDocForm(dto, doc, elementFormat, true, cancellationToken);
            }

            return await ExecuteSaveDocForm(dto, doc, elementFormat, false, cancellationToken);

        }
        catch (OperationCanceledException e)
        {
            logger.LogWarning("Timed out waiting for lock");
            throw;
        }
    }

    /// <summary>
    /// Applies the submitted values in the order EA round one, IP fields, EA round two, then writes
    /// only the attributes. A failed write returns false without throwing. On success the doc cache
    /// is invalidated and an Update event is sent.
    /// </summary>
    private async Task<bool> ExecuteSaveDocForm(SaveFormRequestDTO dto, HierarchyDocument doc, ElementFormat elementFormat, bool hasEa, CancellationToken cancellationToken = default)
    {
        if (hasEa)
        {
            logger.LogTrace("{ns}.{method} update EAFields (first round)", nameof(DocumentService), nameof(SaveDocForm));
            // Runs before the IP fields are applied, with the last flag false, as in the create
            // path.
            await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, doc, false, cancellationToken);
        }

        logger.LogTrace("{ns}.{method} updating IP fields '{itemUri}'", nameof(DocumentService), nameof(SaveDocForm), dto.ItemUri);
        // KeepOriginalFilename is always false here, unlike the create path, which passes the
        // value from the request.
        doc = (await ItemFields.UpdateIPFields(dto.Values, elementFormat, doc, false, cancellationToken)) as HierarchyDocument;

        if (hasEa)
        {
            logger.LogTrace("{ns}.{method} update EAFields (second round)", nameof(DocumentService), nameof(SaveDocForm));
            await ItemFields.UpdateEAFields(provider.U, plugins, dto.Values, elementFormat, doc, true, cancellationToken);
        }

        // Only attributes are sent; the file content is not touched by a form save.
        var result = await provider.U.Document_ModifyAttributesAsync(doc);
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            return false;
        }

        // Invalidation comes after the write, so the next GetDoc reloads the values just stored.
        provider.InvalidateDocCache(User, dto.ItemUri);

        await sendDocumentEvent(dto.ItemUri, ServerEventActionType.Update);

        return true;
    }

    /// <summary>
    /// Builds the empty classification form shown for a new upload. A template document is given an
    /// item URI made of the folder URI plus a fixed eid suffix. The form is built with
    /// NewClassification visibility, and the Document enrichers then receive the upload id, folder
    /// URI and visibility.
    /// </summary>
    public async Task<FormResultDTO> GetNewDocForm(string itemUri, string tusFileId, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(itemUri);
        ArgumentNullException.ThrowIfNull(tusFileId);
        logger.LogMethodTrace("{method} {itemUri}", nameof(GetNewDocForm), itemUri);

        var doc = getHierarchyDocumentTemplate();
        // The suffix is appended to the folder URI as given; the template is never saved, so this
        // URI only serves form building.
        doc.ItemUri = itemUri + "@eid=00000000|000|000|0000000000000000000000000";

        // Because doc is passed in, getDocForm does not fetch a document and cannot throw its
        // not-found error for this unsaved template.
        var result = await getDocForm(itemUri, DocumentVisibility.NewClassification, doc, cancellationToken);
        // The result is cast back with "as", so a null is returned if the enrichers return
        // anything other than a FormResultDTO.
        return (await formEnrichers.Enrich(result, new Dictionary<string, object?>()
        {
            ["fileId"] = tusFileId,
            ["itemUri"] = itemUri,
            ["visibility"] = DocumentVisibility.NewClassification,
        }, cancellationToken)) as FormResultDTO;
    }

    /// <summary>
    /// Returns an unsaved document with an empty name and zero size, whose creator and modifier are
    /// both the current provider user. Creation and modification times are both DateTime.Now, in
    /// local time.
    /// </summary>
    private HierarchyDocument getHierarchyDocumentTemplate()
    {
        // This is a synchronous provider call, made each time a template is built.
        UnifyUser user = provider.U.GetCurrentUserSync();
        return new HierarchyDocument()
        {
            WebDavName = string.Empty,
            FileSize = 0,
            CreationDate = DateTime.Now,
            ModifiedDate = DateTime.Now,
            CreatorId = user.ID,
            CreatorName = user.DisplayName,
            ModifiedId = user.ID,
            ModifiedName = user.DisplayName
        };
    }

    /// <summary>
    /// Loads the stored document itself and uses EditClassification visibility, in contrast to
    /// GetNewDocForm.
    /// </summary>
    public async Task<FormResultDTO> GetDocForm(string itemUri, CancellationToken cancellationToken = default)
    {
        return await getDocForm(itemUri, DocumentVisibility.EditClassification, null, cancellationToken);
    }

    /// <summary>
    /// Builds the classification form for a stored document or for a supplied template. Without an
    /// ElementFormat it returns a mailbox form, or a bare form with FormatId 0. Otherwise it fills
    /// fields, lock state and Etag from the document, adds the EA layout when that plugin is
    /// enabled, and applies the visibility rules with the folder's configured defaults.
    /// </summary>
    private async Task<FormResultDTO> getDocForm(string itemUri, DocumentVisibility visibility, HierarchyDocument? doc = null, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {itemUri}", nameof(getDocForm), itemUri);

        var elementFormat = await provider.U.GetFormat(itemUri);
        // A null format means the item has no classification format. Mailbox items still get a
        // field list; everything else gets a form without fields, whose name comes from doc and is
        // null when doc was not passed in.
        if (elementFormat == null)
        {
            if (provider.U.IsMailbox(itemUri))
            {
                return await getMailBoxDocumentForm(itemUri);
            }

            return new FormResultDTO()
            {
                IsDoc = true,
                FormatId = 0,
                Name = doc?.WebDavName
            };
        }

        // A document is loaded only when the caller did not pass one; a missing stored document
        // becomes a 404 ApiException.
        if (doc == null)
        {
            doc = await provider.GetDoc(User, itemUri);
            if (doc == null)
            {
                throw new ApiException(LoggingEvents.NotFound, 404, "Document not found: " + itemUri);
            }
        }

        cancellationToken.ThrowIfCancellationRequested();

        // getLockInfo returns null when the document is not locked, so IsLocked below is true only
        // when full lock details exist.
        var lockInfo = await getLockInfo(doc);

        // The Etag is taken from the same document that supplies the fields; SaveDocForm later
        // checks it against the document as stored.
        var result = new DocFormResultDTO
        {
            FormatId = elementFormat.Id,
            IsDoc = true,
            Name = doc.WebDavName,
            Fields = doc.GetClassificationFields(elementFormat, visibility, logger),
            IsLocked = lockInfo != null,
            LockInfo = lockInfo,
            Etag = doc.GetEtag()
        };

        // The plugin must be enabled and match the name without regard to case; a disabled plugin
        // of that name adds no EA part to the form.
        var plugin = elementFormat.Plugins.FirstOrDefault(p => p.IsEnabled && p.PluginName.Equals("ExtraDocumentAttributes", StringComparison.OrdinalIgnoreCase));
        if (plugin != null)
        {
            var eaConverter = new ExtraAttributesConversion(provider.U, plugin, doc, elementFormat, plugins);
            // The count of standard fields is passed in so that the converter can place the extra
            // attributes after them.
            var (labelWidth, formTitle, formLayoutXML, listOfFields) = await eaConverter.GetForm(result.Fields.Count, true);

            result.LabelWidth = labelWidth;
            result.FormTitle = formTitle;
            result.LayoutXml = formLayoutXML;
            result.Attributes = listOfFields;
        }

        // Update field values based on visibility rules
        result.ApplyVisualRules(new TokenizerEx(provider.U, new FakeUiState(), false, true), configService.GeneralConfig.GetDefaultForItemUriWithoutEid(itemUri, elementFormat.Id));

        return result;
    }

    /// <summary>
    /// Builds a form from the mailbox document's mail fields. A failed lookup throws a NotFound
    /// ApiException, and only visible mail fields are listed, each value formatted by its own field
    /// format.
    /// </summary>
    private async Task<FormResultDTO> getMailBoxDocumentForm(string itemUri)
    {
        logger.LogMethodTrace("{method} {itemUri}", nameof(getMailBoxDocumentForm), itemUri);

        var mailTask = await provider.U.Document_GetMailBoxDocumentAsync(itemUri);

        if (mailTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.NotFound, mailTask.Exception, "Could not getMailBoxDocumentForm " + itemUri);

        }
        var mail = mailTask.Result;
        // The form has no FormatId set, and each field's Id is its display order, not a database
        // id.
        return new FormResultDTO()
        {
            Name = mail.DocName,
            Fields = provider.U.MailFields
                .Where(m => m.IsVisible())
                .Select(mfv => new FormFieldDTO
                {
                    Id = mfv.Order,
                    Name = mfv.CommonName,
                    Header = mfv.Caption,
                    Value = mfv.Format.FormattedValue(mail[mfv.Field]),
                    Format = mfv.Format.ToString()
                }).ToList()
        };
    }

    /// <summary>
    /// Returns the thumbnail as a string built by Base64Image. An empty itemUri throws 400. A
    /// failed call, a null image or a zero-length image is logged as a warning and returns null,
    /// not an error.
    /// </summary>
    [HttpGet("thumbnail")]
    public async Task<string?> GetDocThumbnail(string itemUri, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {itemUri}", nameof(GetDocThumbnail), itemUri);
        if (string.IsNullOrEmpty(itemUri))
        {
            throw new ApiException(LoggingEvents.InvalidInput, 400, "itemUri cannot be null!");
        }
        var thumbnailTask = await provider.U.Document_GetThumbnailAsync(itemUri);

        if (thumbnailTask.OperationResult == HierarchyProviderOperationResult.Failure || thumbnailTask.Result == null || thumbnailTask.Result.Length == 0)
        {
            logger.LogWarning(LoggingEvents.NotFound, thumbnailTask.Exception, "Cannot download thumbnail for " + itemUri);
            return null;
        }

        // The token is checked only after the thumbnail has arrived, so cancellation skips just
        // the encoding step.
        cancellationToken.ThrowIfCancellationRequested();

        return Base64Image.ToString(thumbnailTask.Result);
    }

    /// <summary>
    /// Returns the provider's content stream without wrapping or buffering it; a failure to open it
    /// throws a NotFound ApiException.
    /// </summary>
    public async Task<Stream> DocDownload(string itemUri, CancellationToken cancellationToken = default)
    {
        var result = await provider.U.Document_GetStreamAsync(itemUri, true);
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.NotFound, result.Exception, "Could not start download for " + itemUri);
        }
        return result.Result;
    }


    public async Task<Stream> DocDownloadPdf(string itemUri, CancellationToken cancellationToken = default)
    {
        // The PDF call exists only on the concrete HierarchyProvider, so provider.U is cast to it,
        // and the cast throws InvalidCastException if U is any other implementation.
        var result = await ((cyroRel.API.HierarchyProvider)provider.U).Document_GetPdfStreamAsync(itemUri, true);
        if (result.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.NotFound, result.Exception, "Could not start download for " + itemUri);
        }
        return result.Result;
    }

    /// <summary>
    /// Turns the version history into an activity list. A version is a creation when its modified
    /// and created dates are equal, a field change when its hash equals the previous version's, and
    /// a content change otherwise. Field changes list each formatted field that differs, and a
    /// current lock is appended as a final entry. Cleanup-keep and retention information are
    /// attached to the result.
    /// </summary>
    public async Task<ActivitiesDTO?> GetDocActivities(string itemUri, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {itemUri}", nameof(GetDocActivities), itemUri);
        if (string.IsNullOrEmpty(itemUri))
        {
            throw new ApiException(LoggingEvents.InvalidInput, 400, "itemUri cannot be null!");
        }
        var historyTask = await provider.U.Document_GetVersionsAsync(itemUri);
        if (historyTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.NotFound, historyTask.Exception, "Could not get document versions for " + itemUri);
        }

        var elementFormat = await provider.U.GetFormat(itemUri);
        var activities = new List<ActivityDTO>();

        HierarchyDocument? lastDoc = null;

        // Each version is compared with the one before it in the order the provider returns them,
        // so the first version is never a field change; at most it counts as a content change.
        foreach (var doc in historyTask.Result)
        {
            cancellationToken.ThrowIfCancellationRequested();
            var isCreation = doc.ModifiedDate == doc.CreationDate;
            var type = isCreation ? ActivityType.create : ActivityType.modifyContent;
            var activityFields = new List<ActivityFieldDTO>();
            // Same hash means same file content, so any difference between these versions must lie
            // in the fields. Without a format, such a version is still marked as a field change,
            // but with no field list.
            if (!isCreation && lastDoc != null && doc.Hash == lastDoc.Hash)
            {
                type = ActivityType.modifyField;
                if (elementFormat != null)
                {
                    foreach (var field in elementFormat.DocumentFieldViewSettings)
                    {
                        // skip size, title, and description, as its properties which are transferred directly
                        if (field.Field == DocumentField.DOC_SIZE_LONG || field.Field == DocumentField.WebDavName || field.Field == DocumentField.Description)
                        {
                            continue;
                        }

                        var oldValue = field.Format.FormattedValue(lastDoc[field.Field]);
                        var newValue = field.Format.FormattedValue(doc[field.Field]);
                        // Values that are equal without regard to case are skipped. The test
                        // "?.Equals(...) != false" also skips the field when the old value formats
                        // to null. Example: "Draft" to "draft" is skipped, while "Draft" to
                        // "Final" is recorded.
                        if (oldValue?.Equals(newValue, StringComparison.OrdinalIgnoreCase) != false)
                        {
                            continue;
                        }

                        // Size fields are shown through FileSizeConverter and not as raw formatted
                        // numbers, but only after the raw values were found to differ.
                        if (field.Field == DocumentField.DOC_SIZE)
                        {
                            oldValue = (string)FileSizeConverter.Convert(lastDoc[field.Field]).Value;
                            newValue = (string)FileSizeConverter.Convert(doc[field.Field]).Value;
                        }

                        activityFields.Add(new ActivityFieldDTO()
                        {
                            Caption = field.Caption,
                            OldVal = oldValue,
                            NewVal = newValue
                        });
                    }
                }
            }

            activities.Add(new ActivityDTO()
            {
                Date = doc.ModifiedDate,
                Id = doc.Version,
                ItemUri = httpContextAccessor.HttpContext.IsSecure() ? secureParamsHandler.EncryptItemUri(doc.ItemUri) : doc.ItemUri,
                What = type,
                On = CustomFormats.ShortDateTime.FormattedValue(doc.ModifiedDate),
                UserId = doc.ModifiedId,
                UserName = doc.ModifiedName,
                Changes = activityFields
            });

            lastDoc = doc;
        }

        // add lock info manually
        var lockInfo = await GetLockInfo(itemUri, cancellationToken);
        // The lock is not part of the version history, so it is read from the current document and
        // added as an extra entry.
        if (lockInfo != null)
        {
            // int.MinValue serves as the Id so that the lock entry cannot share an Id with a real
            // version number.
            activities.Add(new ActivityDTO()
            {
                Date = lockInfo.LockedDateTime,
                Id = int.MinValue,
                ItemUri = httpContextAccessor.HttpContext.IsSecure() ? secureParamsHandler.EncryptItemUri(itemUri) : itemUri,
                What = ActivityType.locked,
                On = CustomFormats.ShortDateTime.FormattedValue(lockInfo.LockedDateTime),
                UserId = lockInfo.LockedById,
                UserName = lockInfo.LockedByName,
            });
        }

        // Both lookups run only after the activity list is complete; the retention part is null
        // when archive options cannot be read.
        return new ActivitiesDTO
        {
            Items = activities,
            Keep = await getCleanupKeepInfo(itemUri),
            Retention = await getRetentionInfo(itemUri)
        };
    }

    /// <summary>
    /// Reads the folder-level cleanup settings for the item and turns them into a keep type and a
    /// count. The type is parsed by enum name and the count with the invariant culture; values that
    /// cannot be parsed throw instead of falling back to defaults.
    /// </summary>
    private async Task<CleanupKeepInfoDTO> getCleanupKeepInfo(string itemUri)
    {
        var settingsInfoList = await provider.GetScopedSettings(User, new[]
        {
            SettingsName.CleanupKeepVersionType,
            SettingsName.CleanupKeepVersionCount,
        }, itemUri, SettingsLevel.Folder);

        return new CleanupKeepInfoDTO
        {
            Type = (CleanupKeepInfoDTO.CleanupKeepVersionTypeDTO)Enum.Parse(typeof(CleanupKeepInfoDTO.CleanupKeepVersionTypeDTO), settingsInfoList[SettingsName.CleanupKeepVersionType]),
            Count = int.Parse(settingsInfoList[SettingsName.CleanupKeepVersionCount], System.Globalization.CultureInfo.InvariantCulture)
        };
    }

    /// <summary>
    /// Maps the archive retention of the item's site to a DTO. A failed lookup or missing options
    /// give null. A null month count means Forever with Months 0, and -1 means Forever with Months
    /// left at its default. Any other value means ExpireAfterMonths, e.g. 24 gives
    /// ExpireAfterMonths with Months 24.
    /// </summary>
    protected async Task<RetentionInfoDTO?> getRetentionInfo(string itemUri)
    {
        var itemURI = new ItemURI(itemUri);
        // The share part is removed and only the first level of the URI is passed, so the archive
        // options are looked up for that top-level element and not for the document itself.
        itemURI.RemoveShare();
        var archiveOptionsTask = await provider.U.GlobalSite_FindArchiveOptionsAsync(itemURI.GetUri(1));
        if (archiveOptionsTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogError(LoggingEvents.NotFound, archiveOptionsTask.Exception, "While trying to retrieve RetentionInfo");
            return null;
        }

        if (archiveOptionsTask.Result == null)
        {
            return null;
        }

        if (archiveOptionsTask.Result.RetentionTimeMonth == null)
        {
            return new RetentionInfoDTO
            {
                Type = RetentionInfoDTO.StorageRetention.Forever,
                Months = 0
            };
        }

        if (archiveOptionsTask.Result.RetentionTimeMonth == -1)
        {
            return new RetentionInfoDTO
            {
                Type = RetentionInfoDTO.StorageRetention.Forever
            };
        }

        return new RetentionInfoDTO
        {
            Type = RetentionInfoDTO.StorageRetention.ExpireAfterMonths,
            Months = archiveOptionsTask.Result.RetentionTimeMonth.Value
        };
    }

    /// <summary>
    /// Reads through the cached provider.GetDoc, so the lock state may be as old as the cache
    /// allows; Lock and Unlock invalidate that cache.
    /// </summary>
    public async Task<LockResultDTO?> GetLockInfo(string itemUri, CancellationToken cancellationToken = default)
    {
        var doc = await provider.GetDoc(User, itemUri);
        return await getLockInfo(doc);
    }

    /// <summary>
    /// Returns lock details only when the document has the Locked status flag, a checkout date and
    /// a CheckoutId above zero; a null document or any missing part gives null. The result is
    /// already complete, so it is wrapped in a finished task.
    /// </summary>
    private Task<LockResultDTO?> getLockInfo(HierarchyDocument doc)
    {
        if (doc == null)
        {
            return Task.FromResult<LockResultDTO?>(null);
        }

        if (!doc.ItemStatus.HasFlag(ItemStatuses.Locked) || doc.CheckoutDate == null ||
            doc.CheckoutId <= 0)
        {
            return Task.FromResult<LockResultDTO?>(null);
        }

        // CheckoutDate has already been checked for null, so the DateTime.Now fallbacks are not
        // taken here.
        var lockInfo = new LockResultDTO
        {
            LockedById = doc.CheckoutId,
            LockedByName = doc.CheckoutName,
            LockedDate = CustomFormats.ShortDateTime.FormattedValue(doc.CheckoutDate ?? DateTime.Now),
            LockedDateTime = doc.CheckoutDate ?? DateTime.Now,
            LockedOnMachine = doc.CheckoutMaschine,
        };
        return Task.FromResult<LockResultDTO?>(lockInfo);
    }

    /// <summary>
    /// Deletes one version of a document but refuses the newest version and any version number that
    /// does not exist. On success it sends a DocumentVersion delete event under the folder. It
    /// returns true only when the delete call's Result is null.
    /// </summary>
    [HttpDelete("version")]
    public async Task<bool> DeleteDocVersion(string itemUri, int version, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {itemUri} version: {version}", nameof(DeleteDocVersion), itemUri, version);
        if (string.IsNullOrEmpty(itemUri))
        {
            throw new ApiException(LoggingEvents.InvalidInput, 400, "itemUri cannot be null!");
        }
        var versionsTask = await provider.U.Document_GetVersionsAsync(itemUri);
        if (versionsTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.NotFound, versionsTask.Exception, "Could not get document versions for " + itemUri);
        }

        // Example: stored versions 1, 2 and 3. Version 3 leaves [1,2], and 3 > 2, so it returns
        // false. Version 2 leaves [1,3] and goes on. Version 5 leaves [1,2,3], and 5 > 3, so it
        // returns false. A document with a single version always returns false here.
        var allowedVersions = versionsTask.Result.Where(d => d.Version != version).Select(d => d.Version).ToList();
        if (allowedVersions.Count == 0 || version > allowedVersions.Max())
        {
            // fail, if last version
            return false;
        }

        // The list passed to the delete call is allowedVersions, the version numbers other than
        // the requested one.
        var delTask = await provider.U.Document_DeleteVersionsAsync(itemUri, allowedVersions);
        if (delTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.DeletionNotPossible, delTask.Exception, $"Could not get delete version {version} for {itemUri}");
        }

        await sendEvent(itemUri, itemUri.GetFolderItemUri(), ServerEventItemType.DocumentVersion, ServerEventActionType.delete);

        // The success value comes from the Result content, not from OperationResult, which at this
        // point is not Failure.
        return delTask.Result == null;
    }

    /// <summary>
    /// Restores an older version as the current one. A missing request, an empty URI or version 0
    /// is rejected with 400. The version goes into the URI's EidVersion, and a failed restore
    /// throws ChangeNotPossible.
    /// </summary>
    [HttpPut("version")]
    public async Task<bool> RestoreDocVersion([FromBody] RestoreDocRequestDTO restoreDocRequest, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {@dto}", nameof(RestoreDocVersion), restoreDocRequest);
        if (restoreDocRequest == null || string.IsNullOrEmpty(restoreDocRequest.ItemUri) || restoreDocRequest.Version == 0)
        {
            throw new ApiException(LoggingEvents.InvalidInput, 400, $"Invalid RestoreDocVersion request");
        }
        // The version is carried inside the item URI rather than as a separate argument to the
        // restore call.
        var itemURI = new ItemURI(restoreDocRequest.ItemUri)
        {
            EidVersion = restoreDocRequest.Version
        };
        var restoreTask = await provider.U.Document_DocumentRestoreVersionAsync(itemURI);
        if (restoreTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.ChangeNotPossible, restoreTask.Exception, $"Could not restore {itemURI}");
        }

        // The event names the URI from the request, without the version, so clients refresh the
        // document itself.
        await sendDocumentEvent(restoreDocRequest.ItemUri, ServerEventActionType.modify);

        return true;
    }

    /// <summary>
    /// Collects the documents linked to itemUri in both directions, filtered by link type. Outgoing
    /// links give their target and incoming links their source, unless getSource swaps the ends.
    /// Each URI is secured for the current context, and duplicates are removed.
    /// </summary>
    [HttpGet("related")]
    public async Task<List<string>> GetRelatedDocs(string itemUri, ItemLinkTypeDTO itemLinkType, bool getSource = false, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {itemUri}", nameof(GetRelatedDocs), itemUri);
        // Passing null as the second argument to both queries asks for links without narrowing
        // them; the type filter below does the narrowing.
        var relatedDocs = await provider.U.ItemLink_GetLinksFromSourceAsync(itemUri, null);
        if (relatedDocs.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.NotFound, relatedDocs.Exception, "Could not get related documents from " + itemUri);
        }

        var relatedDocsTo = await provider.U.ItemLink_GetLinksToTargetAsync(itemUri, null);
        if (relatedDocsTo.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            throw new ApiException(LoggingEvents.NotFound, relatedDocsTo.Exception, "Could not get related documents to " + itemUri);
        }

        var res = relatedDocs.Result.Where(doc => doc.LinkType.ToDto() == itemLinkType).Select(doc => httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, getSource ? doc.Source.ToString() : doc.Target.ToString())).ToList();
        // For incoming links the ends are reversed, so that with getSource false both lists name
        // the other document, not itemUri itself.
        res.AddRange(relatedDocsTo.Result.Where(doc => doc.LinkType.ToDto() == itemLinkType).Select(doc => httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, getSource ? doc.Target.ToString() : doc.Source.ToString())).ToList());
        // Distinct removes a document that is linked in both directions, or more than once,
        // keeping the first place it appeared.
        return res.Distinct().ToList();
    }

    /// <summary>
    /// Locks a document for the current user. A missing URI is rejected with 400, while a failed
    /// lock is logged and returns false. On success the doc cache is invalidated and a modify event
    /// is sent, so GetLockInfo sees the lock at once.
    /// </summary>
    [HttpPut("lock")]
    public async Task<bool> Lock([FromBody] LockRequestDTO lockRequest, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {@dto}", nameof(Lock), lockRequest);
        if (string.IsNullOrEmpty(lockRequest?.ItemUri))
        {
            throw new ApiException(LoggingEvents.InvalidInput, 400, $"Invalid Lock request");
        }

        logger.LogInformation(LoggingEvents.NotFound, "Lock {itemUri}", lockRequest.ItemUri);
        // The second argument is passed as null; no extra lock data is given.
        var lockTask = await provider.U.Document_LockAsync(lockRequest.ItemUri, null);
        if (lockTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogWarning(LoggingEvents.NotFound, lockTask.Exception, "Cannot lock {itemUri}", lockRequest.ItemUri);
            return false;
        }

        provider.InvalidateDocCache(User, lockRequest.ItemUri);

        await sendDocumentEvent(lockRequest.ItemUri, ServerEventActionType.modify);

        return true;
    }

    /// <summary>
    /// Releases a document lock. A failure is logged and returns false; on success the cache is
    /// invalidated as in Lock.
    /// </summary>
    [HttpDelete("lock")]
    public async Task<bool> Unlock(string itemUri, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {itemUri}", nameof(Unlock), itemUri);
        var lockTask = await provider.U.Document_UnlockAsync(itemUri);
        if (lockTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogWarning(LoggingEvents.NotFound, lockTask.Exception, "Cannot unlock {itemUri}", itemUri);
            return false;
        }

        provider.InvalidateDocCache(User, itemUri);

        // Unlock sends an Update action, while Lock sends modify; clients receive different action
        // types for the two.
        await sendDocumentEvent(itemUri, ServerEventActionType.Update);

        return true;
    }

    /// <summary>
    /// Builds an Office URI that opens the document in its desktop app through WebDAV. A failed
    /// lookup or an extension missing from OfficeUriSchemeMapping returns null and adds no recent
    /// entry. Example: a WebDAV URL ending in "Report.DOCX" gives ".docx", then "ms-word", and the
    /// result is "ms-word:ofe|u|" followed by that URL.
    /// </summary>
    [HttpGet("webdav")]
    public async Task<string> GetWebDavHttpLink(string itemUri, string webDavName, CancellationToken cancellationToken = default)
    {
        logger.LogMethodTrace("{method} {itemUri}", nameof(GetWebDavHttpLink), itemUri);

        var webDavRootTask = await provider.U.Document_GetWebDavHttpUrlAsync(itemUri);
        if (webDavRootTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogError(LoggingEvents.NotFound, webDavRootTask.Exception, "Could not get WebDavHttpLink for {itemUri}", itemUri);
            return null!;
        }

        // first bit of link can vary - so we take the part that defines the button type
        var fileExt = Path.GetExtension(webDavRootTask.Result)?.ToLowerInvariant();
        // The extension is taken from the WebDAV URL the server returned, not from webDavName, so
        // the server's file name decides which app opens.
        if (!OfficeUriSchemeMapping.TryGetValue(fileExt, out var schema))
        {
            logger.LogWarning("WebDavHttpLink {webDav} of type {fileExt} has no matching office protocol", webDavRootTask.Result, fileExt);
            return null!;
        }

        // The recent entry is added only once a link can be returned.
        await addToRecent(itemUri, webDavName);

        // office apps have limited link protocol support - see https://learn.microsoft.com/en-us/office/client-developer/office-uri-schemes
        return $"{schema}:ofe|u|{webDavRootTask.Result}";
    }

    /// <summary>
    /// Returns two strings: the cloud web URL, and an Office URI for the WebDAV URL built as in
    /// GetWebDavHttpLink, or null when its extension has no scheme. A failed lookup returns an
    /// empty array, so callers must check the length before reading either entry.
    /// </summary>
    [HttpGet("cloudinfo")]
    public async Task<string[]> GetCloudInfo(string itemUri, string webDavName, CancellationToken cancellationToken = default)
    {
        var cloudInfoTask = await provider.U.Document_GetCloudInfoAsync(itemUri);
        if (cloudInfoTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogError(LoggingEvents.NotFound, cloudInfoTask.Exception, "Could not get CloudInfo for {itemUri}", itemUri);
            return Array.Empty<string>();
        }
        var ext = Path.GetExtension(cloudInfoTask.Result.WebdavUrl)?.ToLowerInvariant();
        // Unlike GetWebDavHttpLink, the recent entry is added even when no Office scheme matches.
        await addToRecent(itemUri, webDavName);
        return new string[]
        {
            cloudInfoTask.Result.WebUrl,
            !OfficeUriSchemeMapping.TryGetValue(ext, out var officeSchema) ? null : $"{officeSchema}:ofe|u|{cloudInfoTask.Result.WebdavUrl}"
        };
    }

    /// <summary>
    /// Records the item in the user's recent list. Failures are logged and swallowed, so the
    /// calling operation still succeeds.
    /// </summary>
    private async Task addToRecent(string itemUri, string webDavName = "N/A")
    {
        var addRecentTask = await provider.U.ElementLink_AddRecentAsync(itemUri, webDavName);
        if (addRecentTask.OperationResult == HierarchyProviderOperationResult.Failure)
        {
            logger.LogError(LoggingEvents.ServerError, addRecentTask.Exception, "Error: Cannot add recent for {itemUri}", itemUri);
        }
    }

    /// <summary>
    /// Copies, moves or links one document to a decrypted target. The provider call is chosen by
    /// Type, and an unknown type throws NotImplementedException. Only a result that carries an
    /// exception throws an ApiException. Otherwise two events go out, a ReStore for the source
    /// under its folder and an add for the target, and the method returns whether the status was
    /// Success.
    /// </summary>
    public async Task<bool> TransferDoc(TransferItemDTO transferRequest, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(transferRequest);

        var itemUris = new List<string>
        {
            transferRequest.ItemUri
        };
        // The target arrives encrypted from the client and is decrypted before any provider call;
        // the source ItemUri is used as given.
        var targetItemUri = secureParamsHandler.DecryptItemUri(transferRequest.TargetItemUri);

        logger.LogInformation(LoggingEvents.NotFound, "TransferDoc {transferType} from {itemUri} to {targetItemUri}", transferRequest.Type, transferRequest.ItemUri, targetItemUri);
        // Copy and Move use the batch calls with a one-item list, while Link creates a Copy-type
        // link named transferRequest.Name.
        TaskResult transferResult = transferRequest.Type switch
        {
            TransferType.Copy => await provider.U.Document_CopyMultipleAsync(itemUris, targetItemUri),
            TransferType.Move => await provider.U.Document_MoveMultipleAsync(itemUris, targetItemUri),
            TransferType.Link => await provider.U.ItemLink_CreateAsync(transferRequest.Name, transferRequest.ItemUri, targetItemUri, ItemLinkType.Copy),
            _ => throw new NotImplementedException($"Unknown TransferType {transferRequest.Type}")
        };
        var status = transferResult.OperationResult;
        var exception = transferResult.Exception;

        // This is checked after the transfer has run, so a cancelled request can still have
        // changed the server; it only skips the events.
        cancellationToken.ThrowIfCancellationRequested();

        // The test looks at Exception, not OperationResult; a non-success result without an
        // exception falls through, sends both events and returns false.
        if (exception != null)
        {
            throw new ApiException(LoggingEvents.ServerError, exception, $"Cannot TransferDoc: {transferRequest.Type} from {transferRequest.ItemUri} to {targetItemUri}");
        }

        // Both messages go in one SendAsync call. The target event has no parent URI, and both
        // carry the current user id from the synchronous provider call.
        await notificationService.SendAsync(new ServerEventMessageDTO()
            {
                Item = ServerEventItemType.document,
                Action = ServerEventActionType.ReStore,
                Data = new ServerEventItemUriDataDTO(
                    provider.U.GetCurrentUserIdSync().Value,
                    httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, transferRequest.ItemUri),
                    httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, transferRequest.ItemUri.GetFolderItemUri()))
            },
            new ServerEventMessageDTO()
            {
                Item = ServerEventItemType.document,
                Action = ServerEventActionType.add,
                Data = new ServerEventItemUriDataDTO(
                    provider.U.GetCurrentUserIdSync().Value,
                    httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, targetItemUri),
                    null)
            }
        );

        return status == HierarchyProviderOperationResult.Success;
    }

    /// <summary>
    /// Derives the parent from the document URI through GetFolderItemUri, so document events always
    /// name the folder that holds the document.
    /// </summary>
    private async Task sendDocumentEvent(string itemUri, ServerEventActionType actionType)
    {
        var folderItemUri = await GetFolderItemUri(itemUri);
        await sendEvent(itemUri, folderItemUri, ServerEventItemType.document, actionType);
    }

    /// <summary>
    /// Every event carries the current user id and the secured item URI. An empty or null parent is
    /// sent as null instead of being secured, as the template and restore events rely on.
    /// </summary>
    private async Task sendEvent(string itemUri, string? parentItemUri, ServerEventItemType itemType, ServerEventActionType actionType)
    {
        await notificationService.SendAsync(new ServerEventMessageDTO
        {
            Item = itemType,
            Action = actionType,
            Data = new ServerEventItemUriDataDTO(
                provider.U.GetCurrentUserIdSync().Value,
                httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, itemUri),
                string.IsNullOrEmpty(parentItemUri) ? null : httpContextAccessor.HttpContext.SecureItemUri(secureParamsHandler, parentItemUri))
        });
    }
}
