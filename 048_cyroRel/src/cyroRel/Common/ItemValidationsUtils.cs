/*
 * Checks whether a copy, move or link of hierarchy documents and folders may go ahead, and then
 * carries the operation out, with all data access, rights checks and user messages going through
 * the callbacks object. Each Verify method returns true (or HasConflict true) when the operation
 * must be stopped, usually after logging and showing a warning, failure or missing-right message.
 * The async members unpack (result, exception) tuples from the callbacks and turn an exception
 * into a blocking value or null. Every message call passes the stored payload through unchanged,
 * so the receiver can tell which operation it belongs to.
 */
using Microsoft.Extensions.Logging;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Utils;
using cyroRel.Common.Resources;

namespace cyroRel.Common
{
  /// <summary>
  /// Validation and execution helper for copy, move and link flows; a false result from a Verify
  /// method means the check passed.
  /// </summary>
  public class ItemValidationsUtils : IItemValidationUtils
  {
    /// <summary>
    /// Supplies the data access, the security lookups and the message display that every method
    /// here depends on.
    /// </summary>
    private readonly IItemValidationsUtils_Callbacks _callbacks;
    private readonly ILogger _log;

    /// <summary>
    /// Never inspected here; it is forwarded as the last argument of each Show call and may be
    /// null.
    /// </summary>
    private readonly object _payload;

    /// <summary>
    /// A null callbacks or logger throws at once, so later members can use them without null
    /// checks; the payload is not checked.
    /// </summary>
    internal ItemValidationsUtils(IItemValidationsUtils_Callbacks callbacks, ILogger log, object payload)
    {
      _callbacks = callbacks ?? throw new ArgumentNullException(nameof(callbacks));
      _log = log ?? throw new ArgumentNullException(nameof(log));

      _payload = payload;
    }

    /// <summary>
    /// Any exception from the ItemURI constructor is logged and shown to the user as errorMessage,
    /// and null is returned, so callers must test for null before using the result.
    /// </summary>
    public ItemURI ParseItemUri(string sourceItemUri, string errorMessage)
    {
      try
      {
        return new ItemURI(sourceItemUri);
      }
      catch (Exception e)
      {
        _log.WithError("SourceItemUri={sourceItemUri }").Args(sourceItemUri).Exception(e).Log();
        showFailure(errorMessage);
        return null;
      }
    }

    /// <summary>
    /// Compares the linked item's short URLs ignoring case, so two URIs that differ only in letter
    /// case still count as the same folder and are blocked with a warning.
    /// </summary>
    public bool VerifyNotSameFolder(ItemURI sourceItemURI, ItemURI targetItemURI, string errorMessage)
    {
      // For Copy and Move the last part of the url has to be without '$'. This is the case when an item shall be created in its own folder.
      var sourceShortUrlWithoutDollar = sourceItemURI.GetLinkedItemUri().ShortItemUrl;
      var targetShortUrlWithoutDollar = targetItemURI.GetLinkedItemUri().ShortItemUrl;

      if (sourceShortUrlWithoutDollar.Equals(targetShortUrlWithoutDollar, StringComparison.InvariantCultureIgnoreCase))
      {
        _log.WithDebug("{errorMessage}: Source and target ItemUris are the same folder! sourceItemURI={sourceItemURI}, targetItemURI={targetItemURI}").Args(errorMessage, sourceItemURI, targetItemURI).Log();

        showWarning(errorMessage);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Document overload: it reads the links held in the target's linked folder and flags a
    /// conflict when any link's source EID equals documentEID. A failed lookup returns (true, null)
    /// with no message shown. The link list is returned so that callers can reuse it without
    /// fetching it again.
    /// </summary>
    public async Task<(bool HasConflict, List<ItemLink> ItemLinksInFolder)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI, EID documentEID, string sourceDocumentName)
    {
      var targetLinkedItemURI = targetFolderItemURI.GetLinkedItemUri();
      var (itemLinksInFolder, exception) = await _callbacks.ItemLinks_GetLinksInFolder(targetLinkedItemURI);
      if (exception != null)
      {
        return (true, null);
      }

      // A null list compares as null, not true, so it means no conflict instead of throwing.
      var hasConflict = itemLinksInFolder?.Any(a => Equals(a.Source.Eid, documentEID)) == true;
      if (hasConflict)
      {
        _log.WithDebug("A link to the document {source} already exists at {target}").Args(documentEID, targetFolderItemURI).Log();
        showFailure(string.Format(Localization.ValidationError_DocumentLinkExists_Format, sourceDocumentName));
        return (true, itemLinksInFolder);
      }

      return (false, itemLinksInFolder);
    }

    /// <summary>
    /// Folder overload: it compares each link's whole Source with the source folder's linked URI
    /// through object.Equals. The result therefore rests on the equality defined by that type. A
    /// failed lookup returns (true, null) silently.
    /// </summary>
    public async Task<(bool HasConflict, List<ItemLink> ItemLinksInFolder)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI, ItemURI sourceFolderItemURI, string sourceFolderName)
    {
      var targetLinkedItemURI = targetFolderItemURI.GetLinkedItemUri();
      var originalSource = sourceFolderItemURI.GetLinkedItemUri();
      var (itemLinksInFolder, exception) = await _callbacks.ItemLinks_GetLinksInFolder(targetLinkedItemURI);
      if (exception != null)
      {
        return (true, null);
      }

      var hasConflict = itemLinksInFolder?.Any(a => Equals(a.Source, originalSource)) == true;
      if (hasConflict)
      {
        _log.WithDebug("A link to the folder {source} already exists at {target}").Args(sourceFolderItemURI, targetFolderItemURI).Log();
        showFailure(string.Format(Localization.ValidationError_FolderLinkExists_Format, sourceFolderName));
        return (true, itemLinksInFolder);
      }

      return (false, itemLinksInFolder);
    }

    /// <summary>
    /// Items in the same hierarchy pass. Any other pair is always blocked, and only the wording
    /// varies. An AU site on either side takes priority, then site types that differ, and otherwise
    /// the GSR message. For example, an AU source with a target of another type gets the flat-AU
    /// message, not the between-sites one.
    /// </summary>
    public bool VerifyHierarchyForCopy(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
      var itemHierarchy = sourceItemURI.GetLinkedItemUri();
      var itemNewHierarchy = targetItemURI.GetLinkedItemUri();

      if (itemHierarchy.HierarchyID == itemNewHierarchy.HierarchyID)
        return false;

      _log.WithDebug("Source and target Hierarchy Ids are NOT the same! sourceItemURI={sourceItemURI}, targetItemURI={targetItemURI}").Args(sourceItemURI, targetItemURI).Log();

      var sourceSite = _callbacks.GetSiteType(itemHierarchy);
      var targetSiteType = _callbacks.GetSiteType(itemNewHierarchy);

      _log.WithDebug(" sourceSite={sourceSite}, targetSiteType={targetSiteType}").Args(sourceSite, targetSiteType).Log();

      var errorMessage = sourceSite == HierarchySiteType.AUSites || targetSiteType == HierarchySiteType.AUSites
        ? Localization.ValidationError_CopyDocFromFlatAU
        : sourceSite != targetSiteType
          ? Localization.ValidationError_CopyDocBetweenSites
          : Localization.ValidationError_CopyDocBetweenGSR;

      showWarning(errorMessage);
      return true;
    }

    /// <summary>
    /// This works like the copy check but has no AU case. The message is chosen first by HasEid (a
    /// document when set, a folder otherwise) and then by whether the site types differ.
    /// </summary>
    public bool VerifyHierarchyForMove(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
      var itemHierarchy = sourceItemURI.GetLinkedItemUri();
      var itemNewHierarchy = targetItemURI.GetLinkedItemUri();

      if (itemHierarchy.HierarchyID == itemNewHierarchy.HierarchyID)
        return false;

      _log.WithDebug("Source and target Hierarchy Ids are NOT the same! sourceItemURI={sourceItemURI}, targetItemURI={targetItemURI}").Args(sourceItemURI, targetItemURI).Log();

      var sourceSite = _callbacks.GetSiteType(itemHierarchy);
      var targetSiteType = _callbacks.GetSiteType(itemNewHierarchy);

      _log.WithDebug(" sourceSite={sourceSite}, targetSiteType={targetSiteType}").Args(sourceSite, targetSiteType).Log();

      var errorMessage = sourceItemURI.HasEid
        ? sourceSite != targetSiteType
          ? Localization.ValidationError_MoveDocBetweenSites
          : Localization.ValidationError_MoveDocBetweenGSR
        : sourceSite != targetSiteType
          ? Localization.ValidationError_MoveFolderBetweenSites
          : Localization.ValidationError_MoveFolderBetweenGSR;

      showWarning(errorMessage);
      return true;
    }

    public bool VerifySiteForMove(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
      // Check for not the same origine site only for folders.
      // This is because documents can be copied between different sites
      if (sourceItemURI.HasEid)
        return false;

      // The original site IDs of the URIs as given are used here, not of their linked items,
      // unlike the hierarchy checks above.
      var sourceSiteId = sourceItemURI.GetSiteIdOriginal();
      var targetSiteId = targetItemURI.GetSiteIdOriginal();

      if (sourceSiteId == targetSiteId)
        return false;

      _log.WithDebug("Source and target ItemURI SiteIds are NOT the same! sourceItemURI={sourceItemURI}, targetItemURI={targetItemURI}").Args(sourceItemURI, targetItemURI).Log();

      showWarning(Localization.ValidationError_MoveFolderBetweenSiteIds);
      return true;
    }

    /// <summary>
    /// Blocks a move whose target lies under the source, since that would place a folder inside its
    /// own subtree.
    /// </summary>
    public bool VerifyTargetIsNotChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
      // Both sides are rebuilt from ShortItemUrl, the form without '$' described in
      // VerifyNotSameFolder, so IsChild compares the two in the same form.
      var sourceUri = new ItemURI(sourceItemURI.GetLinkedItemUri().ShortItemUrl);
      var targetUri = new ItemURI(targetItemURI.GetLinkedItemUri().ShortItemUrl);
      if (!sourceUri.IsChild(targetUri))
        return false;

      _log.WithDebug("Target is a child element of the source! targetItemURI={targetItemURI}, sourceItemURI={sourceItemURI}").Args(targetItemURI, sourceItemURI).Log();
      showWarning(Localization.ValidationError_CannotMoveToChildFolder);
      return true;
    }

    /// <summary>
    /// Blocks only when the source already sits directly under the target. For example, a target at
    /// level 3 and a source at level 4 under it are blocked. A source at level 5 under the same
    /// target passes, because the level counts must differ by exactly one.
    /// </summary>
    public bool VerifySourceIsNoDirectChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI)
    {
      var itemLinkSource = sourceItemURI.GetLinkedItemUri();
      var itemLinkTarget = targetItemURI.GetLinkedItemUri();

      if (itemLinkTarget.IsChild(itemLinkSource) && itemLinkTarget.GetLevelCount() + 1 == itemLinkSource.GetLevelCount())
      {
        _log.WithDebug("Source is already a child of the target! targetItemURI={targetItemURI}, sourceItemURI={sourceItemURI}").Args(targetItemURI, sourceItemURI).Log();

        showWarning(Localization.ValidationError_MoveFolderAlreadyExists);
        return true;
      }
      return false;
    }

    /// <summary>
    /// The number of child levels reported for the source plus the target's own level must not
    /// exceed 10. For example, 4 + 7 = 11 is blocked, while 3 + 7 = 10 passes. If the callback
    /// fails, the method logs, shows a failure and blocks.
    /// </summary>
    public async Task<bool> VerifyLevelCount(ItemURI sourceElementItemURI, ItemURI targetElementItemURI)
    {
      var (sourceChildLevelCount, exception) = await _callbacks.Element_GetLevelCountAsync(sourceElementItemURI.ShortUrl);
      if (exception != null)
      {
        _log.WithError("Failed to get Element Level Count for ItemUri={itemUri}").Args(sourceElementItemURI.ShortUrl).Log();
        showFailure(Localization.ValidationError_CheckFolderLevels);
        return true;
      }

      _log.WithDebug("sourceItemURI.ShortUrl={sourceElementItemURI}, number of children={sourceChildLevelCount}").Args(sourceElementItemURI.ShortUrl, sourceChildLevelCount).Log();

      var targetLevelCount = targetElementItemURI.GetLevelCount();

      _log.WithDebug("targetItemUri={targetElementItemURI}, level={targetLevelCount}").Args(targetElementItemURI, targetLevelCount).Log();

      var totalLevelCount = sourceChildLevelCount + targetLevelCount;
      // The log text below repeats the limit of 10, so both must change together.
      var maxLevels = 10;
      if (totalLevelCount > maxLevels)
      {
        _log.WithDebug("Target level + number of children of the source is {totalLevelCount} which is higher than 10!").Args(totalLevelCount).Log();
        showWarning(Localization.ValidationError_ToManySubFolders);
        return true;
      }
      return false;
    }

    /// <summary>
    /// The rule lives in HierarchyElement.ChildTypeIsAllowed. The warning is formatted with the
    /// child's type value first and then the parent's, matching the format string's argument order.
    /// </summary>
    public bool VerifyChildTypeIsAllowed(ElementType parentType, ElementType childType)
    {
      // check if it is allowed to move it in the selected entity based on the Element type
      if (!HierarchyElement.ChildTypeIsAllowed(parentType, childType))
      {
        showWarning(string.Format(Localization.Warning_CategoryIsNotAllowed, childType.ValueFromElementType(), parentType.ValueFromElementType()));
        return true;
      }
      return false;
    }

    /// <summary>
    /// Rights are checked on the linked item's ShortUrl, the '$' form. A document needs only
    /// CutIsAllowed. A folder needs Read and then Delete, and only the first missing right is
    /// reported.
    /// </summary>
    public bool VerifySecurityForCut(ItemURI itemUri, string itemUriName)
    {
      var sourceShortUrnWithDollar = itemUri.GetLinkedItemUri().ShortUrl;
      if (itemUri.HasEid)
      {
        // Move document
        if (!_callbacks.Security_IsAllowed(sourceShortUrnWithDollar, DocumentRights.CutIsAllowed))
        {
          _log.WithDebug("Security is not allowed to Move Documents for {itemUriName}={itemUri}").Args(itemUriName, itemUri).Log();
          showNoRight(DocumentRights.CutIsAllowed);
          return true;
        }
      }
      else
      {
        // Move folder
        if (!_callbacks.Security_IsAllowed(sourceShortUrnWithDollar, FolderRights.Read))
        {
          _log.WithDebug("Security is not allowed to Read Folder for {itemUriName}={itemUri}").Args(itemUriName, itemUri).Log();
          showNoRight(FolderRights.Read);
          return true;
        }
        if (!_callbacks.Security_IsAllowed(sourceShortUrnWithDollar, FolderRights.Delete))
        {
          _log.WithDebug("Security is not allowed to Delete Folder for {itemUriName}={itemUri}").Args(itemUriName, itemUri).Log();
          showNoRight(FolderRights.Delete);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Only DocumentRights.CopyIsAllowed is checked, whether the item is a document or a folder.
    /// </summary>
    public bool VerifySecurityForCopy(ItemURI itemUri, string itemUriName)
    {
      var sourceShortUrnWithDollar = itemUri.GetLinkedItemUri().ShortUrl;
      if (!_callbacks.Security_IsAllowed(sourceShortUrnWithDollar, DocumentRights.CopyIsAllowed))
      {
        _log.WithDebug("Security is not allowed to Copy Documents for {itemUriName}={itemUri}").Args(itemUriName, itemUri).Log();
        showNoRight(DocumentRights.CopyIsAllowed);
        return true;
      }
      return false;
    }

    /// <summary>
    /// The target must grant Create for documents when forDocument is true, and Create for folders
    /// otherwise. That covers moving a folder, and also a document whenever the caller passes
    /// false.
    /// </summary>
    public bool VerifySecurityForPaste(ItemURI itemUri, string itemUriName, bool forDocument)
    {
      var targetShortUrnWithDollar = itemUri.GetLinkedItemUri().ShortUrl;
      if (forDocument)
      {
        if (!_callbacks.Security_IsAllowed(targetShortUrnWithDollar, DocumentRights.Create))
        {
          _log.WithDebug("Security is not allowed to Create Documents in {itemUriName}={itemUri}").Args(itemUriName, itemUri).Log();
          showNoRight(DocumentRights.Create);
          return true;
        }
      }
      else
      {
        //move folder, move document->check for folder 
        if (!_callbacks.Security_IsAllowed(targetShortUrnWithDollar, FolderRights.Create))
        {
          _log.WithDebug("Security is not allowed to Create Folder in {itemUriName}={itemUri}").Args(itemUriName, itemUri).Log();
          showNoRight(FolderRights.Create);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// HasError covers only a failed callback, which shows a message and returns a null NameUnique.
    /// On success the callback's NameUnique is passed through as is, so the caller must still
    /// inspect it to learn whether the name is free.
    /// </summary>
    public async Task<(bool HasError, NameUnique NameUnique)> CheckUniqueDocumentName(string sourceDocumentName, ItemURI targetElementItemURI)
    {
      var (nameUnique, exception) = await _callbacks.Document_ValidateNameForCreateAsync(sourceDocumentName, targetElementItemURI.ShortUrl);
      if (exception == null)
      {
        return (false, nameUnique);
      }
      _log.WithError("Failed to check if Name is Unique! targetItemURI={targetElementItemURI}, sourceDocument.WebDavName={sourceDocumentName}").Args(targetElementItemURI, sourceDocumentName).Log();
      showFailure(Localization.Import_Error_CheckUniqueDocName);
      return (true, null);
    }

    /// <summary>
    /// This works like the document name check, but the format ID is also sent to the callback and
    /// logged.
    /// </summary>
    public async Task<(bool HasError, NameUnique NameUnique)> CheckUniqueElementName(string sourceElementName, int sourceElementFormatId, ItemURI targetElementItemURI)
    {
      var (nameUnique, exception) = await _callbacks.Element_ValidateNameForCreateAsync(sourceElementName, targetElementItemURI.ShortUrl, sourceElementFormatId);
      if (exception == null)
      {
        return (false, nameUnique);
      }
      _log.WithError("Failed to check if Name is Unique! targetItemURI={targetElementItemURI}, sourceElement.WebDavName={sourceElementName}, sourceElement.FormatId={sourceFormatId}").Args(targetElementItemURI, sourceElementName, sourceElementFormatId).Log();
      showFailure(Localization.Import_Error_CheckUniqueFolderName);
      return (true, null);
    }

    /// <summary>
    /// A null document without an exception is treated as a failure too, so a non-null return is
    /// always usable.
    /// </summary>
    public async Task<HierarchyDocument> FetchHierarchyDocument(ItemURI itemURI, string itemUriName)
    {
      var (hierarchyDocument, exception) = await _callbacks.Document_GetByItemUriAsync(itemURI.ShortUrl, false);
      if (exception == null && hierarchyDocument != null)
      {
        return hierarchyDocument;
      }
      _log.WithError("Failed to get HierarchyDocument for {itemUriName}={itemURI}").Args(itemUriName, itemURI).Log();
      showFailure(Localization.Import_Error_DownloadDocInfo);
      return null;
    }

    /// <summary>
    /// An element that comes back null counts as a failure, just like an exception does.
    /// </summary>
    public async Task<HierarchyElement> FetchHierarchyElement(ItemURI itemURI, string itemUriName)
    {
      var (hierarchyElement, exception) = await _callbacks.Element_GetAsync(itemURI.ShortUrl);
      if (exception == null && hierarchyElement != null)
      {
        return hierarchyElement;
      }
      _log.WithError("Failed to get HierarchyElement for {itemUriName}={itemURI}").Args(itemUriName, itemURI).Log();
      showFailure(Localization.Import_Error_DownloadFolderInfo);
      return null;
    }

    /// <summary>
    /// This follows the same null-or-exception rule as the other fetch methods and reports a
    /// download failure.
    /// </summary>
    public async Task<ElementFormat> FetchElementFormatById(int formatId, string formatIdName)
    {
      var (elementFormat, exception) = await _callbacks.ElementFormat_GetByIdAsync(formatId);
      if (exception == null && elementFormat != null)
      {
        return elementFormat;
      }
      _log.WithError("Failed to get ElementFormat for {formatIdName}={formatId}").Args(formatIdName, formatId).Log();
      showFailure(Localization.Import_Error_DownloadFormatInfo);
      return null;
    }

    /// <summary>
    /// A direct pass-through that adds this instance's logger. The optional list is forwarded as
    /// given.
    /// </summary>
    public HierarchyDocument MapByCommonName(HierarchyDocument sourceDocument, ElementFormat sourceElementFormat, ElementFormat targetElementFormat, IList<DocumentFieldViewSettings> notMappedSrcFields = null)
    {
      return HierarchyItemHelper.MapByCommonName(sourceDocument, sourceElementFormat, targetElementFormat, _log, notMappedSrcFields);
    }

    /// <summary>
    /// The ItemStatus of the caller's own document is ANDed with the move mask before the callback
    /// runs. The change therefore stays on that object even when the move fails. On success the
    /// callback's EID string is returned, otherwise null.
    /// </summary>
    public async Task<string> MoveDocument(HierarchyDocument sourceDocument, string targetItemUri)
    {
      //reset move flag for security
      sourceDocument.ItemStatus &= ItemStatuses.MoveDocumentMask;
      var (eid, exception) = await _callbacks.Document_MoveAsync(sourceDocument, targetItemUri);
      if (exception == null)
      {
        return eid;
      }
      _log.WithError("Failed to move Document! sourceDocument={sourceDocument}, targetItemUri={targetItemUri}").Args(sourceDocument, targetItemUri).Log();
      showFailure(Localization.Import_Error_MoveDocument);
      return null;
    }

    /// <summary>
    /// Same pattern as MoveDocument but with the copy mask. The document passed in is changed
    /// before the copy is attempted.
    /// </summary>
    public async Task<string> CopyDocument(HierarchyDocument sourceDocument, string targetItemUri)
    {
      //reset copy Mask for security
      sourceDocument.ItemStatus &= ItemStatuses.CopyDocumentMask;
      var (eid, exception) = await _callbacks.Document_CopyAsync(sourceDocument, targetItemUri);
      if (exception == null)
      {
        return eid;
      }
      _log.WithError("Failed to copy Document! sourceDocument={sourceDocument}, targetItemUri={targetItemUri}").Args(sourceDocument, targetItemUri).Log();
      showFailure(Localization.Import_Error_CopyDocument);
      return null;
    }

    /// <summary>
    /// On success this returns the name reported by the callback, otherwise it shows a failure and
    /// returns null.
    /// </summary>
    public async Task<string> MoveElement(HierarchyElement sourceElement, HierarchyElement targetElement)
    {
      var (newName, exception) = await _callbacks.Element_MoveAsync(sourceElement, targetElement);
      if (exception == null)
      {
        return newName;
      }
      _log.WithError("Failed to move Folder! sourceElement={sourceElement}, targetElement={targetElement}").Args(sourceElement, targetElement).Log();
      showFailure(Localization.Import_Error_MoveFolder);
      return null;
    }

    /// <summary>
    /// The four message helpers always pass null as the second argument and the stored payload as
    /// the last, so every message reaches the callbacks in the same shape.
    /// </summary>
    private void showWarning(string message)
    {
      _callbacks.ShowWarning(message, null, _payload);
    }

    private void showFailure(string message)
    {
      _callbacks.ShowFailure(message, null, _payload);
    }

    private void showNoRight(FolderRights folderRight)
    {
      _callbacks.ShowNoRight(folderRight, null, _payload);
    }

    private void showNoRight(DocumentRights documentRight)
    {
      _callbacks.ShowNoRight(documentRight, null, _payload);
    }
  }
}
