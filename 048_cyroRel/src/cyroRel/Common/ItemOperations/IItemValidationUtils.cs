/*
 * Declares the checks and helpers behind moving, copying and linking hierarchy items. Most Verify
 * methods return bool and take an item name or error message alongside the URIs. The link and name
 * checks are async and return an error flag paired with the ItemLink list or NameUnique they
 * found. Fetch methods load documents, elements and formats by URI or id. ShowWarning and
 * ShowNoRight let the same contract report to the user.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.ItemOperations;

public interface IItemValidationUtils
{
    public ItemURI ParseItemUri(string sourceItemUri, string errorMessage);
    public bool VerifyNotSameFolder(ItemURI sourceItemURI, ItemURI targetItemURI, string errorMessage);
    /// <summary>
    /// The overloads differ by source: a document by EID or a folder by ItemURI; both return
    /// linkError together with the links found.
    /// </summary>
    public Task<(bool linkError, List<ItemLink> linkItems)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI, EID documentEID, string sourceDocumentName);
    public Task<(bool linkError, List<ItemLink> linkItems)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI, ItemURI sourceFolderItemURI, string sourceFolderName);
    public bool VerifyHierarchyForCopy(ItemURI sourceItemURI, ItemURI targetItemURI);
    public bool VerifyHierarchyForMove(ItemURI sourceItemURI, ItemURI targetItemURI);
    public bool VerifySiteForMove(ItemURI sourceItemURI, ItemURI targetElementItemURI);
    public bool VerifyTargetIsNotChildFolder(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);
    public bool VerifySourceIsNoDirectChildFolder(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);
    public Task<bool> VerifyLevelCount(ItemURI sourceElementItemURI, ItemURI targetElementItemURI);
    public bool VerifyChildTypeIsAllowed(ElementType parentType, ElementType childType);
    /// <summary>
    /// Cut and copy checks take one item and its name; the paste check adds forDocument.
    /// </summary>
    public bool VerifySecurityForCut(ItemURI itemUri, string itemUriName);
    public bool VerifySecurityForCopy(ItemURI itemUri, string itemUriName);
    public bool VerifySecurityForPaste(ItemURI itemUri, string itemUriName, bool forDocument);

    /// <summary>
    /// Both name checks pair Error with NameUnique; the element variant also needs the source
    /// format id.
    /// </summary>
    public Task<(bool Error, NameUnique NameUnique)> CheckUniqueDocumentName(string sourceDocumentName, ItemURI targetElementItemURI);
    public Task<(bool Error, NameUnique NameUnique)> CheckUniqueElementName(string sourceElementName, int sourceElementFormatId, ItemURI targetElementItemURI);

    public Task<HierarchyDocument> FetchHierarchyDocument(ItemURI itemUri, string itemUriName);
    public Task<HierarchyElement> FetchHierarchyElement(ItemURI itemUri, string itemUriName);
    public Task<ElementFormat> FetchElementFormatById(int formatId, string formatIdName);
    public Task<ItemURI[]> GetLinksInFolder(ItemURI folderItemUriOrLink);
    /// <summary>
    /// Returns the new link id as an int.
    /// </summary>
    public Task<int> ItemLink_Create(string description, string sourceItemUriOrLink, string targetItemUriOrLink, ItemLinkType linkType);
    public HierarchyDocument MapByCommonName(HierarchyDocument sourceDocument, ElementFormat sourceElementFormat, ElementFormat targetElementFormat, IList<DocumentFieldViewSettings> notMappedSrcFields = null);
    public Task<string> MoveDocument(HierarchyDocument sourceDocument, string targetItemUri);
    public Task<string> CopyDocument(HierarchyDocument sourceDocument, string targetItemUri);
    /// <summary>
    /// The caller passes its extra condition as a Func&lt;bool&gt; verifier, not as a precomputed
    /// bool.
    /// </summary>
    bool DocumentPasteAsLink_CanExecute(HierarchySiteType selectedHierarchySiteType, HierarchyElement selectedHierarchyElement, string selectedHierarchyElementStringItemUri, Func<bool> verifier);
    bool DocumentPasteAsLink_ShouldBeVisible(HierarchyElement element);
    public Task<string> MoveElement(HierarchyElement sourceElement, HierarchyElement targetElement);

    /// <summary>
    /// Obsolete only as a warning, so calls still compile; AuthorizeForTransfer takes a
    /// TransferType instead.
    /// </summary>
    [Obsolete("Replaced by see AuthorizeForTransfer(string, string, TransferType)")]
    public Task<List<AuthorizeForTransferResult>> Element_AuthorizeForMove(string sourceUri, string targetUri);
    public Task<List<AuthorizeForTransferResult>> AuthorizeForTransfer(string sourceUri, string targetUri, TransferType transferType);

    public void ShowWarning(string message);
    public void ShowNoRight(FolderRights folderRight);
    public void ShowNoRight(DocumentRights documentRight);
}
