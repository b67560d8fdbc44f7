/*
 * Moves or copies documents and moves folders into a target element, each returning a string
 * asynchronously; only the document operations accept an optional apply-to-all scope. Two flags
 * record whether a failure message was shown and whether to abort.
 */
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Import;

public interface IImportViewModel_Processor
{
    Task<string> MoveDocument(string sourceDocumentItemUri, ItemURI targetItemURI, HierarchyElement targetElementItemURI, ApplyToAllScope applyToAllScope = null);
    Task<string> CopyDocument(string sourceDocumentItemUri, ItemURI targetItemURI, HierarchyElement targetElementItemURI, ApplyToAllScope applyToAllScope = null);
    Task<string> MoveFolder(string sourceElementItemUri, ItemURI targetItemURI, HierarchyElement targetElementItemURI);
    bool FailedMessageWasShown { get; set; }
    bool Abort { get; set; }
}
