using System;
using System.Threading.Tasks;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.ItemOperations;

public interface IItemValidations
{
    /// <summary>
    /// The copy check stays synchronous, while the move checks are async.
    /// </summary>
    public void AssertCanCopyDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI);

    /// <summary>
    /// error: true makes any call a compile error; use AssertCanMoveDocumentAsync.
    /// </summary>
    [Obsolete("Consider calling AssertCanMoveDocumentAsync", error: true)]
    public void AssertCanMoveDocument(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI);
    public Task AssertCanMoveDocumentAsync(ItemURI sourceDocumentItemURI, ItemURI targetElementItemURI);

    /// <summary>
    /// Despite the missing Async suffix this returns a Task, so it must be awaited.
    /// </summary>
    public Task AssertCanMoveElement(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);

    /// <summary>
    /// Asserts that the document is not already linked in the target folder.
    /// </summary>
    /// <param name="folderUri"> the uri of the target folder </param>
    /// <param name="docUri"> the uri of the target document </param>
    /// <param name="existingLinks"> the uris of all links in the target folder</param>
    /// <param name="documentName"> the webDavName of the target document</param>
    public void AssertDocumentLinkDoesNotExist(ItemURI folderUri, ItemURI docUri,ItemURI[] existingLinks, string documentName);
}
