/*
 * Runs the import dialog's move and copy operations for documents and folders against the
 * hierarchy provider, turning server refusals into user dialogs. Each public operation loops: it
 * asks RunAuthorizeAndTransfer for an authorize-and-transfer result, shows a failure box on a
 * provider error, opens the cannot-transfer dialog when the result lists reasons, and otherwise
 * returns the new item URI. From that dialog the user can retry, which repeats the loop with a
 * higher repeat count, or rename, which fetches the source and its formats and hands a renamed
 * item to the classification window. Steps of the internal interface are called through Me, and UI
 * work is marshalled onto the dispatcher thread; the RunUI helpers log any exception and report it
 * as a true result.
 */
using cyroRel.Common;
using cyroRel.Common.ItemOperations;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Resources;
using cyroRel.Utils;
using cyroRel.API;
using Microsoft.AspNetCore.JsonPatch.Operations;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Localization = cyroRel.Resources.Localization;
using IItemValidationUtils = cyroRel.Common.IItemValidationUtils;

namespace cyroRel.Forms.Controls.Import;

/// <summary>
/// Implements the internal interface explicitly, so its steps are reachable only through that
/// interface, which is how Me calls them.
/// </summary>
public class ImportViewModel_Processor : IImportViewModel_Processor, IImportViewModel_Processor_Internal
{
    /// <summary>
    /// Class-wide logger, used when the constructor receives no logger.
    /// </summary>
    private static readonly ILogger __log = Log.ForContext<ImportViewModel_Processor>();
    /// <summary>
    /// Target of every internal step call; it is this instance unless the internal constructor got
    /// a replacement, in which case the retry loops and rename paths run against that replacement.
    /// </summary>
    internal IImportViewModel_Processor_Internal Me { get; }
    private ILogger Logger { get; }
    private IItemOperationUtils Utils { get; }
    private IItemValidationUtils ValidationUtils { get; }
    private IImportViewModel_Utils ImportUtils { get; }
    private IHierarchyProvider HierarchyProvider { get; }
    private IMessageBoxHelper MessageBoxHelper { get; }
    private Window Window { get; }
    private bool ShowClassificationForDefaultFormat { get; }

    /// <summary>
    /// Set to true together with Abort when the user skips the classification window during a
    /// rename-and-copy; nothing in this class resets either flag.
    /// </summary>
    public bool FailedMessageWasShown { get; set; }
    public bool Abort { get; set; }

    /// <summary>
    /// One builder shared by all instances and handed to every cannot-transfer window.
    /// </summary>
    private static IAuthorizeForTransferResultBuilder AuthorizeForTransferResultBuilder { get; } =
        new AuthorizeForTransferResultBuilder(new SecurityLocalizer());

    private static ILogger testDataLogger { get; } = Log.ForContext<TestDataGenerator>();

    /// <summary>
    /// Built on the first transfer, since RunAuthorizeAndTransfer consults the generator on every
    /// call; each instance gets its own.
    /// </summary>
    private Lazy<TestDataGenerator> _testDataGenerator = new(
        () => new(cyroRel.Common.Services.CommonService.RegistryUtil, testDataLogger, AuthorizeForTransferResultBuilder)
    );
    private TestDataGenerator TestDataGenerator => _testDataGenerator.Value;

    /// <summary>
    /// Forwards to the internal constructor with no replacement, so Me is this instance.
    /// </summary>
    public ImportViewModel_Processor(
        bool showClassificationForDefaultFormat,
        IItemOperationUtils utils,
        IItemValidationUtils validationUtils,
        IImportViewModel_Utils importUtils,
        IHierarchyProvider hierarchyProvider,
        IMessageBoxHelper messageBoxHelper,
        Window window,
        ILogger? logger = null
    ) : this(
            showClassificationForDefaultFormat,
            utils,
            validationUtils,
            importUtils,
            hierarchyProvider,
            messageBoxHelper,
            window,
            logger,
            null
        )
    { }
    internal ImportViewModel_Processor(
        bool showClassificationForDefaultFormat,
        IItemOperationUtils utils,
        IItemValidationUtils validationUtils,
        IImportViewModel_Utils importUtils,
        IHierarchyProvider hierarchyProvider,
        IMessageBoxHelper messageBoxHelper,
        Window window,
        ILogger? logger,
        IImportViewModel_Processor_Internal? meForTest = null
    )
    {
        Me = meForTest ?? this;
        ShowClassificationForDefaultFormat = showClassificationForDefaultFormat;
        // The five service dependencies are required and throw ArgumentNullException when null;
        // the window is not checked, and a null logger falls back to the class logger.
        this.Utils = utils ?? throw new ArgumentNullException(nameof(utils));
        ValidationUtils = validationUtils ?? throw new ArgumentNullException(nameof(validationUtils));
        ImportUtils = importUtils ?? throw new ArgumentNullException(nameof(importUtils));
        HierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
        MessageBoxHelper = messageBoxHelper ?? throw new ArgumentNullException(nameof(messageBoxHelper));
        Window = window;
        Logger = logger ?? __log;
    }

    public async Task<string?> MoveDocument(
        string sourceDocumentItemUri,
        ItemURI targetElementItemURI,
        HierarchyElement targetElement,
        ApplyToAllScope? applyToAllScope = null
    ) {
        // repeat counts attempts from 0 and is passed on to every step; after one Retry the second
        // attempt runs with repeat 1. The loop ends only by returning.
        for (int repeat = 0; ; ++repeat) {
            var result = await Me.RunAuthorizeAndTransfer(
                    repeat,
                    sourceDocumentItemUri,
                    targetElementItemURI,
                    TransferType.MoveDocument
                )
                .ConfigureAwait(false);

            // A provider failure is checked for a checkout lock on the source document; the
            // formatter fills the localized locked-item text with its WebDAV name, the checkout
            // name and the checkout time converted to local time.
            if (result.IsFailure) {
                string? checkOutError = await HierarchyProvider.VerifyCheckOutError(
                    result,
                    new HierarchyDocument { ItemUri = sourceDocumentItemUri },
                    "",
                    d => string.Format(
                        Localization.Delete_LockedItem,
                        d.WebDavName,
                        d.CheckoutName,
                        d.CheckoutDate.Value.ToLocalTime()
                    )
                );
                // No lock message means a general error, shown through the shared CommonService
                // helper rather than the injected one.
                if (string.IsNullOrEmpty(checkOutError)) {
                    CommonService.MessageBoxHelper.ShowFailureUI("cyroRel.Error - see log for details!", owner: Window);
                } else {
                    // The lock text is wrapped by a new builder as the single reason of a
                    // hand-built result, so the user sees it in the same cannot-transfer dialog
                    // used for server refusals.
                    ItemURI failedUri = new(sourceDocumentItemUri);
                    AuthorizeForTransferResult reason = new AuthorizeForTransferResultBuilder(new SecurityLocalizer())
                        .BuildGeneric(checkOutError);
                    AuthorizeAndTransferResult failedResult = new() { Reasons = new() { reason } };
                    Me.ShowCannotTransferWindow(
                        repeat,
                        failedUri,
                        targetElementItemURI,
                        failedResult,
                        TransferType.MoveDocument
                    );
                }
                // Both branches end the move with null; no retry is offered after a provider
                // failure.
                return null;
            }

            // Success with at least one reason means the transfer was refused; a null or empty
            // reason list falls through to the return below.
            if (result.IsSuccess && result.Result?.Reasons?.Any() == true) {
                try {
                    ItemURI uri = new(sourceDocumentItemUri);
                    CannotTransferViewModel? canTransferViewModel = Me.ShowCannotTransferWindow(
                        repeat,
                        uri,
                        targetElementItemURI,
                        result.Result!,
                        TransferType.MoveDocument
                    );
                    // Rename hands the name typed in the dialog to the rename path, whose result
                    // becomes this method's result; a null view model or any other action leaves
                    // the switch and returns null.
                    switch (canTransferViewModel?.RetryAction) {
                        case CannotTransferViewModel.RetryActionValue.Rename:
                            return await Me.RenameAndMoveDocument(
                                    repeat,
                                    canTransferViewModel!.NewWebDavName,
                                    sourceDocumentItemUri,
                                    targetElement,
                                    applyToAllScope
                                );
                        case CannotTransferViewModel.RetryActionValue.Retry:
                            // Retry runs authorization and transfer again from the top of the
                            // loop.
                            continue;
                    }

                    return null;
                } catch {
                    return null;
                }
            }

            // Plain success: the URI the transfer produced, or null when the result carries none.
            return result.Result?.NewItemURI;
        };
    }

    /// <summary>
    /// Same loop as MoveDocument for a copy, except that a provider failure always shows the
    /// general error without checking for a checkout lock, and Rename goes to
    /// RenameAndCopyDocument.
    /// </summary>
    public async Task<string?> CopyDocument(
        string sourceDocumentItemUri,
        ItemURI targetElementItemURI,
        HierarchyElement targetElement,
        ApplyToAllScope? applyToAllScope = null
    )
    {
        for (int repeat = 0; ; ++repeat)
        {
            var result = await Me.RunAuthorizeAndTransfer(
                    repeat,
                    sourceDocumentItemUri,
                    targetElementItemURI,
                    TransferType.CopyDocument
                )
                .ConfigureAwait(false);

            if (result.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailureUI("cyroRel.Error - see log for details!", owner: Window);
                return null;
            }

            if (result.IsSuccess && result.Result?.Reasons?.Any() == true)
            {
                try
                {
                    ItemURI uri = new(sourceDocumentItemUri);
                    CannotTransferViewModel? canTransferViewModel = Me.ShowCannotTransferWindow(
                        repeat,
                        uri,
                        targetElementItemURI,
                        result.Result!,
                        TransferType.CopyDocument
                    );
                    switch (canTransferViewModel?.RetryAction)
                    {
                        case CannotTransferViewModel.RetryActionValue.Rename:
                            return await Me.RenameAndCopyDocument(
                                    repeat,
                                    canTransferViewModel!.NewWebDavName,
                                    sourceDocumentItemUri,
                                    targetElement,
                                    applyToAllScope
                                );
                        case CannotTransferViewModel.RetryActionValue.Retry:
                            continue;
                    }

                    return null;
                }
                catch
                {
                    return null;
                }
            }

            return result.Result?.NewItemURI;
        };
    }

    /// <summary>
    /// Moves a folder from its original location to a new target location
    /// </summary>
    /// <param name="sourceElementItemUri"> Item Uri of the source element that is moved </param>
    /// <param name="targetElementItemURI"> Item Uri to where the source element be moved </param>
    /// <param name="targetElement">Element where the new folder will be created</param>
    /// <returns> The new ItemUri of the folder </returns>
    public async Task<string?> MoveFolder(
        string sourceElementItemUri,
        ItemURI targetElementItemURI,
        HierarchyElement targetElement
    )
    {
        // Same loop as the document operations for a folder; its rename path is
        // RenameAndMoveElement, which receives no apply-to-all scope.
        for( int repeat = 0;; ++repeat)
        {
            var result = await Me.RunAuthorizeAndTransfer(
                    repeat,
                    sourceElementItemUri,
                    targetElementItemURI,
                    TransferType.MoveFolder
                )
                .ConfigureAwait(false);

            if (result.IsFailure)
            {
                CommonService.MessageBoxHelper.ShowFailureUI("cyroRel.Error - see log for details!", owner: Window);
                return null;
            }

            if (result.IsSuccess && result.Result?.Reasons?.Any() == true)
            {
                try
                {
                    ItemURI uri = new(sourceElementItemUri);
                    CannotTransferViewModel? canTransferViewModel = Me.ShowCannotTransferWindow(
                        repeat,
                        uri,
                        targetElementItemURI,
                        result.Result!,
                        TransferType.MoveFolder
                    );
                    switch (canTransferViewModel?.RetryAction)
                    {
                        case CannotTransferViewModel.RetryActionValue.Rename:
                            return await Me.RenameAndMoveElement(
                                    repeat,
                                    canTransferViewModel!.NewWebDavName,
                                    sourceElementItemUri,
                                    targetElement
                                );
                        case CannotTransferViewModel.RetryActionValue.Retry:
                            continue;
                    }

                    return null;
                }
                catch
                {
                    return null;
                }
            }

            return result.Result?.NewItemURI;
        };
    }

    /// <summary>
    /// Runs the modal dialog on the UI thread through DispatcherHelper and returns its view model,
    /// so the retry loops, which may resume off the UI thread after ConfigureAwait(false), can read
    /// the user's choice.
    /// </summary>
    CannotTransferViewModel? IImportViewModel_Processor_Internal.ShowCannotTransferWindow(
        int repeat,
        ItemURI source,
        ItemURI target,
        AuthorizeAndTransferResult result,
        TransferType transferType
    ) => DispatcherHelper.InvokeUi(() => ShowCannotTransferWindowUI(source, target, result, transferType));

    private CannotTransferViewModel? ShowCannotTransferWindowUI(
        ItemURI source,
        ItemURI target,
        AuthorizeAndTransferResult result,
        TransferType transferType
    )
    {
        // The dialog is owned by the processor's window; ShowDialog blocks until it closes, after
        // which the view model holds RetryAction and NewWebDavName for the caller.
        CannotTransferWindow window = new(
            HierarchyProvider,
            AuthorizeForTransferResultBuilder,
            transferType,
            source,
            target,
            result
        )
        { Owner = Window };

        window.ShowDialog();
        return window.ViewModel;
    }

    async Task<string?> IImportViewModel_Processor_Internal.RenameAndCopyDocument(
        int repeat,
        string newWebDavName,
        string sourceElementItemUri,
        HierarchyElement targetElement,
        ApplyToAllScope? applyToAllScope,
        HierarchyDocument? sourceDocument,
        ElementFormat? sourceElementFormat,
        ElementFormat? targetElementFormat
    )
    {
        // Each of the three optional inputs is fetched only when null; the fetch helpers show
        // their own failure box, so a null here just ends the copy with null.
        sourceDocument ??= await Me.GetSourceDocument(sourceElementItemUri);
        if (sourceDocument == null) {
            return null;
        }
        sourceElementFormat ??= await Me.GetSourceDocumentFormat(sourceElementItemUri);
        if (sourceElementFormat == null) {
            return null;
        }
        targetElementFormat ??= await Me.GetTargetElementFormat(targetElement.ItemUri);
        if (targetElementFormat == null) {
            return null;
        }

        List<DocumentFieldViewSettings> notTransferredAttributes = new();
        // Maps the source document onto the target format by common name, passing
        // notTransferredAttributes for the attributes left behind.
        HierarchyDocument mappedSourceDocument = HierarchyItemHelper.MapByCommonName(sourceDocument,
            sourceElementFormat,
            targetElementFormat,
            Logger,
            notTransferredAttributes
        );
        // The new name is set after mapping, on the mapped copy, so the classification window
        // receives the renamed document.
        mappedSourceDocument.WebDavName = newWebDavName;

        // The task exists before the window opens so waitAndReturnItemUri can await the window's
        // outcome after the UI call has returned.
        var classificationWndTask = ImportUtils.newClassificationWndTask();
        bool hasError = await Me.RunUIAsync(
                "Error opening the classification window",
                () =>
                {
                    ClassificationWindow? window = ImportUtils.runClassification(
                        classificationWndTask,
                        null,
                        w => w.StartCopyDocument(
                            new() { mappedSourceDocument },
                            targetElementFormat,
                            targetElement,
                            null,
                            applyToAllScope?.DefaultAttributeValues
                        )
                    );
                    // Skip closes the window without showing it and flags the import as aborted
                    // with its failure already reported.
                    if (window.Skip)
                    {
                        FailedMessageWasShown = true;
                        Abort = true;
                        window.Close();
                        return;
                    }
                    ImportUtils.Show(window);
                    // When apply-to-all is both offered and chosen, OK is pressed right after
                    // showing, so the default attribute values are applied without user input.
                    if (applyToAllScope != null && applyToAllScope.ShowApplyToAll && applyToAllScope.ApplyToAll)
                    {
                        window.ExecuteButtonOK();
                    }
                }
            );

        // RunUIAsync returns true only when the UI action threw, which it has already logged.
        if (hasError)
        {
            return null;
        }

        return await ImportUtils
            .waitAndReturnItemUri(classificationWndTask, null)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Same steps as RenameAndCopyDocument but starts a move, with no Skip check and no automatic
    /// OK; the scope only supplies default attribute values.
    /// </summary>
    async Task<string?> IImportViewModel_Processor_Internal.RenameAndMoveDocument(
        int repeat,
        string newWebDavName,
        string sourceElementItemUri,
        HierarchyElement targetElement,
        ApplyToAllScope? applyToAllScope,
        HierarchyDocument? sourceDocument,
        ElementFormat? sourceElementFormat,
        ElementFormat? targetElementFormat
    ) {
        sourceDocument ??= await Me.GetSourceDocument(sourceElementItemUri);
        if (sourceDocument == null) {
            return null;
        }
        sourceElementFormat ??= await Me.GetSourceDocumentFormat(sourceElementItemUri);
        if (sourceElementFormat == null) {
            return null;
        }
        targetElementFormat ??= await Me.GetTargetElementFormat(targetElement.ItemUri);
        if (targetElementFormat == null) {
            return null;
        }

        List<DocumentFieldViewSettings> notTransferredAttributes = new();
        HierarchyDocument mappedSourceDocument = HierarchyItemHelper.MapByCommonName(sourceDocument,
            sourceElementFormat,
            targetElementFormat,
            Logger,
            notTransferredAttributes
        );
        mappedSourceDocument.WebDavName = newWebDavName;

        var classificationWndTask = ImportUtils.newClassificationWndTask();
        bool hasError = await Me.RunUIAsync(
                "Error opening the classification window",
                () =>
                {
                    ClassificationWindow? window = ImportUtils.runClassification(
                        classificationWndTask,
                        null,
                        w => w.StartMoveDocument(
                            new() { mappedSourceDocument },
                            targetElementFormat,
                            targetElement,
                            null,
                            applyToAllScope?.DefaultAttributeValues
                        )
                    );
                    ImportUtils.Show(window);
                }
            );

        if (hasError)
        {
            return null;
        }

        return await ImportUtils
            .waitAndReturnItemUri(classificationWndTask, null)
            .ConfigureAwait(false);
    }
    /// <summary>
    /// Renames and moves an element to a specified target element, updates the WebDavName and opens the classification window
    /// in the cyroRel client. 
    /// </summary>
    /// <param name="repeat"> How often the operation has repeated </param>
    /// <param name="newWebDavName"> The new WebDavName of the element </param>
    /// <param name="sourceElementItemUri"> Item Uri of the source element </param>
    /// <param name="targetElement"> The Element to which the source element will be moved </param>
    /// <param name="sourceElement"> Optionally, the source element can be provided </param>
    /// <param name="sourceElementFormat"> Optionally, the source element format can be provided </param>
    async Task<string?> IImportViewModel_Processor_Internal.RenameAndMoveElement(
        int repeat,
        string newWebDavName,
        string sourceElementItemUri,
        HierarchyElement targetElement,
        HierarchyElement? sourceElement,
        ElementFormat? sourceElementFormat
    )
    {
        // The source element is fetched unless given; a failed fetch has already shown its message
        // box.
        sourceElement ??= await Me.GetSourceElement(sourceElementItemUri);
        if (sourceElement == null)
        {
            return null;
        }
        // The element's format is read with the document-format helper, using the element's own
        // URI.
        sourceElementFormat ??= await Me.GetSourceDocumentFormat(sourceElementItemUri);
        if (sourceElementFormat == null)
        {
            return null;
        }

        // The fetched element is renamed in place; unlike the document paths there is no mapping
        // to the target format.
        sourceElement.WebDavName = newWebDavName;

        var classificationWndTask = ImportUtils.newClassificationWndTask();
        // As in the document paths, an error result ends the rename without waiting for the
        // window.
        bool hasError = await Me.RunUIAsync(
                "Error opening the classification window",
                () =>
                {
                    ClassificationWindow? window = ImportUtils.runClassification(
                        classificationWndTask,
                        null,
                        w => w.StartMoveElement(sourceElement, sourceElementFormat, targetElement)
                    );
                    ImportUtils.Show(window);
                }
            );

        if (hasError)
        {
            return null;
        }

        return await ImportUtils
            .waitAndReturnItemUri(classificationWndTask, null)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// A provider failure and a null result are treated alike: a failure box is shown on the UI
    /// thread and null returned, which each rename path takes as the signal to stop.
    /// </summary>
    async Task<HierarchyElement?> IImportViewModel_Processor_Internal.GetSourceElement(string sourceElementItemUri) {
        var srcElOrErr = await HierarchyProvider.Element_GetAsync(sourceElementItemUri);
        if (srcElOrErr.IsFailure || srcElOrErr.Result == null) {
            Me.RunUI(h => h.ShowFailure(Window, "Error fetching source element"));
            return null;
        }

        return srcElOrErr.Result;
    }

    async Task<HierarchyDocument?> IImportViewModel_Processor_Internal.GetSourceDocument(string sourceDocumentItemUri) {
        var srcDocOrErr = await HierarchyProvider
            .Document_GetByItemUriAsync(sourceDocumentItemUri, false);
        if (srcDocOrErr.IsFailure || srcDocOrErr.Result == null) {
            Me.RunUI(h => h.ShowFailure(Window, "Error fetching source document"));
            return null;
        }

        return srcDocOrErr.Result;
    }

    /// <summary>
    /// Returns the format of whichever item the URI names; the rename paths pass the source URI
    /// here.
    /// </summary>
    async Task<ElementFormat?> IImportViewModel_Processor_Internal.GetSourceDocumentFormat(
        string targetElementItemUri
    ) {
        var srcFormatOrErr = await HierarchyProvider
            .ElementFormat_GetByItemUriAsync(new ItemURI(targetElementItemUri));
        if (srcFormatOrErr.IsFailure || srcFormatOrErr.Result == null) {
            Me.RunUI(h => h.ShowFailure(Window, "Error fetching source document format"));
            return null;
        }

        return srcFormatOrErr.Result;
    }

    /// <summary>
    /// Same lookup as the source format, with its own failure text so the message tells which
    /// lookup failed.
    /// </summary>
    async Task<ElementFormat?> IImportViewModel_Processor_Internal.GetTargetElementFormat(string targetElementItemUri) {
        var tgtFormatOrErr = await HierarchyProvider
            .ElementFormat_GetByItemUriAsync(new ItemURI(targetElementItemUri));
        if (tgtFormatOrErr.IsFailure || tgtFormatOrErr.Result == null) {
            Me.RunUI(h => h.ShowFailure(Window, "Error fetching target element format"));
            return null;
        }

        return tgtFormatOrErr.Result;
    }

    async Task<HierarchyProviderResult<AuthorizeAndTransferResult>> IImportViewModel_Processor_Internal.RunAuthorizeAndTransfer(
        int repeat,
        string sourceItemUri,
        ItemURI targetElementItemURI,
        TransferType transferType
    ) {
        // Only when the generator's IsTestMoveFolderUri check accepts the source URI is the user
        // asked, on the UI thread, whether to use generated data; the && keeps the question from
        // appearing for other URIs.
        if (
            TestDataGenerator.IsTestMoveFolderUri(sourceItemUri, "TestMoveFolderUri")
            && DispatcherHelper.InvokeUi<bool>(
                () => CommonService.MessageBoxHelper.QueryYesNo(
                    Window,
                    $"Show test data instead of executing AuthorizeAndTransfer({transferType})?"
                )
            )
        )
        {
            // A Yes skips the provider and wraps the generated result as a success, so the calling
            // loop treats it like a real response, reasons and all.
            return TaskResultTools.NewSuccessHierarchyProviderResult(
                TestDataGenerator.GenerateAuthorizeAndMoveResult(sourceItemUri, targetElementItemURI)
            );
        }

        // Otherwise the provider performs the authorization and the transfer itself.
        return await HierarchyProvider
            .AuthorizeAndTransfer(sourceItemUri, targetElementItemURI, transferType)
            .ConfigureAwait(false);
    }

    /// <summary>
    /// Passes the injected message box helper to the action on the UI thread; returns false on
    /// success and true after logging the exception's own message, so callers that only show a
    /// message can ignore the result.
    /// </summary>
    bool IImportViewModel_Processor_Internal.RunUI(Action<IMessageBoxHelper> run)
    {
        return DispatcherHelper.InvokeUi<bool>(() =>
            {
                try
                {
                    run(MessageBoxHelper);
                    return false;
                }
                catch (Exception ex)
                {
                    Logger.WithError(ex.Message).Exception(ex).Log();
                    return true;
                }
            }
        );
    }

    /// <summary>
    /// Same pattern for any action, but the caller's message is logged alongside the exception.
    /// </summary>
    bool IImportViewModel_Processor_Internal.RunUI(string errorMessage, Action run)
    {
        return DispatcherHelper.InvokeUi<bool>(() =>
            {
                try
                {
                    run();
                    return false;
                }
                catch (Exception ex)
                {
                    Logger.WithError(errorMessage).Exception(ex).Log();
                    return true;
                }
            }
        );
    }

    /// <summary>
    /// Asynchronous counterpart on the current dispatcher: the caller awaits the UI work instead of
    /// blocking on it, and gets the same false-or-true error flag.
    /// </summary>
    async Task<bool> IImportViewModel_Processor_Internal.RunUIAsync(string errorMessage, Action run)
    {
        return await
            Helper.CurrentDispatcher.InvokeAsync(() =>
            {
                try
                {
                    run();
                    return false;
                }
                catch (Exception ex)
                {
                    Logger.WithError(errorMessage).Exception(ex).Log();
                    return true;
                }
            });
    }
}
