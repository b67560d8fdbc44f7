using System;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.Common;
using System.Threading.Tasks;

namespace cyroRel.Common.ItemOperations;

/// <summary>
/// Provides common helpers for the backend relevant for: Move, Copy, Link
/// <br/>
/// Definition:
/// <list type="bullet">
/// <item>
/// <term>Move </term>
/// <description> ItemOperation that moves a hierarchy item (folder or document) to a new location </description>
/// </item>
/// <item>
/// <term>Copy </term>
/// <description>ItemOperation that copies a document to a new location</description>
/// </item>
/// <item>
/// <term>Link </term>
/// <description>ItemOperation that links one or more documents to a new location</description>
/// </item>
/// </list>
/// Error reports are created in Available.
/// Please check IResult. If there is no ErrorCode provided, please create a new one in the corresponding
/// enum (ItemOperationErrorTypes).
/// </summary>
/// <see cref="IClientFacingError"/>
/// <see cref="ItemOperationUtilsErrorTypes"/>
[Obsolete("Partially replaced by AuthorizeForTransfer() and AuthorizeAndTransfer() in cyroRel.API.ElementProvider")]
public interface IItemOperationUtils
{
    /// <summary>
    /// This function executes a move of an document.
    /// </summary>
    [Obsolete("Replaced by cyroRel.API.ElementProvider.AuthorizeAndTransfer(TransferType.MoveDocument)", error: true)]
    Task<ItemOperationUtilsDocumentResult> MoveDocument(string sourceDocumentItemUri, ItemURI targetElementItemURI, int targetElementFormatId, bool showClassificationForDefaultFormat, PreUpdateDocument preUpdateDocument = null);

    /// <summary>
    /// This function executes a copy of an document.
    /// </summary>
    [Obsolete("Replaced by cyroRel.API.ElementProvider.AuthorizeAndTransfer(TransferType.CopyDocument)", error: true)]
    Task<ItemOperationUtilsDocumentResult> CopyDocument(string sourceDocumentItemUri, ItemURI targetElementItemURI, int targetElementFormatId, bool showClassificationForDefaultFormat, PreUpdateDocument preUpdateDocument = null);

    /// <summary>
    /// This function executes a move of an element/folder.
    /// </summary>
    [Obsolete("Replaced by cyroRel.API.ElementProvider.AuthorizeAndTransfer(TransferType.MoveElement)", error: true)]
    Task<ItemOperationUtilsElementResult> MoveElement(string sourceElementItemUri, ItemURI targetElementItemURI, ElementType targetElementType, PreUpdateElement preUpdateElement = null);

    /// <summary>
    /// This function executes a link of a document.
    /// </summary>
    /// <param name="verifyOnly">
    /// Performs all data checks without actually creating the new link.
    /// Useful for displaying content menu items.
    /// </param>
    /// <param name="targetElementItemUri"></param>
    /// <param name="sourceDocumentUri"></param>
    /// <returns></returns>
    Task<ItemOperationUtilsDocumentResult> LinkDocument(bool verifyOnly, string targetElementItemUri, string sourceDocumentUri);

    /// <summary>
    /// The members with Obsolete error: true fail to compile at every call site. This member,
    /// LinkDocument and CanLinkDocuments stay callable. The Obsolete on the interface itself only
    /// warns. The int result is not named here; the backend's ItemLink_CreateAsync names its int
    /// itemLinkId.
    /// </summary>
    Task<int> CreateItemLink(LinkDocumentResult result);

    /// <summary>
    /// This function checks if one or multiple documents can be linked in a given target element
    /// </summary>
    bool CanLinkDocuments(HierarchyElement targetElement, HierarchySiteType targetHierarchySiteType, string targetElementItemURI, params string[] documentUris);
}
