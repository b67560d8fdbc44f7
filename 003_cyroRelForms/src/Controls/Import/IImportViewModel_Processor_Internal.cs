/*
 * Internal steps behind the import processor. They cover authorizing and transferring with a
 * repeat count, showing a window for items that cannot be transferred, and rename-and-transfer
 * variants. They also cover lookups of source items and formats, and UI runners that report their
 * outcome as a bool.
 */
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using System.Windows;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Import;

public interface IImportViewModel_Processor_Internal
{
    /// <summary>
    /// Takes the source as a string URI but the target as an ItemURI, whereas
    /// ShowCannotTransferWindow takes both as ItemURI.
    /// </summary>
    Task<HierarchyProviderResult<AuthorizeAndTransferResult>> RunAuthorizeAndTransfer(int repeat, string sourceItemUri, ItemURI targetElementItemURI, TransferType transferType);
    CannotTransferViewModel ShowCannotTransferWindow(int repeat, ItemURI source, ItemURI target, AuthorizeAndTransferResult result, TransferType transferType);
    /// <summary>
    /// The trailing source document and format parameters default to null, so callers may omit
    /// them.
    /// </summary>
    Task<string> RenameAndCopyDocument(int repeat, string newWebDavName, string sourceElementItemUri, HierarchyElement targetElement, ApplyToAllScope applyToAllScope, HierarchyDocument sourceDocument = null, ElementFormat sourceElementFormat = null, ElementFormat targetElementFormat = null);
    Task<string> RenameAndMoveDocument(int repeat, string newWebDavName, string sourceElementItemUri, HierarchyElement targetElement, ApplyToAllScope applyToAllScope, HierarchyDocument sourceDocument = null, ElementFormat sourceElementFormat = null, ElementFormat targetElementFormat = null);
    /// <summary>
    /// The element variant takes no apply-to-all scope and only a source element format, with no
    /// target format.
    /// </summary>
    Task<string> RenameAndMoveElement(int repeat, string newWebDavName, string sourceElementItemUri, HierarchyElement targetElement, HierarchyElement sourceElement = null, ElementFormat sourceElementFormat = null);
    Task<HierarchyElement> GetSourceElement(string sourceElementItemUri);
    Task<HierarchyDocument> GetSourceDocument(string sourceDocumentItemUri);
    Task<ElementFormat> GetSourceDocumentFormat(string targetElementItemUri);
    Task<ElementFormat> GetTargetElementFormat(string targetElementItemUri);
    /// <summary>
    /// There are three UI runners: one hands a message box helper to its action, and two take an
    /// error message with a plain action, one of them awaitable.
    /// </summary>
    bool RunUI(Action<IMessageBoxHelper> run);
    bool RunUI(string errorMessage, Action run);
    Task<bool> RunUIAsync(string errorMessage, Action run);
}
