using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.Common.Resources;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Serilog;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Common Item Validation helpers
    /// </summary>
    public class ItemValidationsUtils : IItemValidationUtils
    {
        /// <summary>
        /// Optional: every UI call goes through a null-conditional, so with no UI sink the checks
        /// still run and log, but nothing is shown to the user.
        /// </summary>
        internal IItemValidationsUtilsUI UiUtils { get; }
        internal IItemValidationsUtilsBackend BackendUtils { get; }
        internal ILogger Log { get; }
        internal object Payload { get; }

        /// <summary>
        /// The backend and the logger are required and throw ArgumentNullException when null;
        /// uiUtils and payload may be null. The payload is handed unchanged to every UI call so the
        /// caller can match messages to its own context.
        /// </summary>
        internal ItemValidationsUtils(IItemValidationsUtilsUI uiUtils, IItemValidationsUtilsBackend backendCallbacks, ILogger log, object payload)
        {
            UiUtils = uiUtils;
            BackendUtils = backendCallbacks ?? throw new ArgumentNullException(nameof(backendCallbacks));
            Log = log ?? throw new ArgumentNullException(nameof(log));
            Payload = payload;
        }

        /// <summary>
        /// Returns null instead of throwing when the string does not parse. The failure is logged
        /// and shown with the caller's message, so the caller only needs to stop on null.
        /// </summary>
        public ItemURI? ParseItemUri(string sourceItemUri, string errorMessage)
        {
            try
            {
                return new ItemURI(sourceItemUri);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Invalid SourceItemUri={SourceItemUri}", sourceItemUri);
                ShowFailure(errorMessage);
                return null;
            }
        }

        /// <summary>
        /// Validation of Paste Folder or paste Document step 1-a.<br/>
        /// Verify that source Folder/Document is not going to be pasted in itself!
        /// </summary>
        /// <param name="sourceItemURI">Source <see cref="ItemURI"/> of the Folder or Document to check</param>
        /// <param name="targetItemURI">Target <see cref="ItemURI"/> to paste the Folder/Document to</param>
        /// <param name="errorMessage">Error message to display.</param>
        /// <returns><b>True</b> When Source and Target <see cref="ItemURI"/> are the same (including <see cref="TransferType"/>, error was shown already).</returns>
        public bool VerifyNotSameFolder(ItemURI sourceItemURI, ItemURI targetItemURI, string errorMessage)
        {
            // Both sides are resolved through GetLinkedItemUri, so a link and the item it points
            // to count as the same folder. A null ShortItemUrl becomes an empty string, so two
            // URIs without a short URL also compare as equal and are rejected.
            var sourceLinkItemUri = sourceItemURI.GetLinkedItemUri().ShortItemUrl ?? string.Empty;
            var targetLinkItemUri = targetItemURI.GetLinkedItemUri().ShortItemUrl ?? string.Empty;

            // The comparison ignores case, so URLs that differ only in letter case count as the
            // same folder.
            if (sourceLinkItemUri.Equals(targetLinkItemUri, StringComparison.InvariantCultureIgnoreCase))
            {
                Log.Debug("{ErrorMessage}: Source and target ItemUris are the same folder! sourceItemURI={SourceItemURI}, targetItemURI={TargetItemURI}",
                    errorMessage, sourceItemURI, targetItemURI);
                ShowWarning(errorMessage);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Check if link that would be created by pasting Document already exists.<br/>
        /// -> In same Document-OData link table, source MUST NOT match targetfolderItemUriLinked AND
        /// (sourceDocumentEID MUST NOT match linkSourceEID OR ItemLinkType MUST NOT be
        /// ItemLinkTypes.Source).<br/>
        /// If Link already exists, error message with parameter provided message is shown.
        /// </summary>
        /// <param name="targetFolderItemURI">The item URI of the target Folder</param>
        /// <param name="documentEID">The EID of the document to check</param>
        /// <param name="sourceDocumentName">The name of the source folder</param>
        /// <returns>It returns an async task. Function result contains:
        /// <list type="bullet">
        /// <item><description><b>true</b> -> Platform Error or when Link already exists (error was shown already).</description></item>
        /// <item><description><b>false</b> -> When Link NOT exists alredy.</description></item>
        /// </list>
        /// Committed of folder/document names from result tuple:
        /// <list type="bullet">
        /// <item><description><see cref="ItemLink"/>List with names is delivered.</description></item>
        /// </list>
        /// </returns>
        public async Task<(bool linkError, List<ItemLink> linkItems)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI,
                                                                                                EID documentEID,
                                                                                                string sourceDocumentName)
        {
            // The target is resolved to its linked item first, so the links are read from the real
            // folder even when the user pastes onto a link.
            var targetItemUri = targetFolderItemURI.GetLinkedItemUri();
            var (links, error) = await BackendUtils.ItemLinks_GetLinksInFolder(targetItemUri);
            // A backend error is reported as true, the same as "link exists", so callers stop. The
            // list is null in this case, and nothing is shown here.
            if (error is not null)
                return (true, null);

            // A document link matches on the source EID alone; the link type is not checked. A
            // null list or a null Source counts as no match.
            var linkAlreadyExists = links?.Any(a => Equals(a.Source?.Eid, documentEID)) == true;

            if (linkAlreadyExists)
            {
                Log.Debug("A link to the document {Source} already exists at {Target}", documentEID, targetFolderItemURI);
                ShowFailure(string.Format(Localization.ValidationError_DocumentLinkExists_Format, sourceDocumentName));
                // The full link list is also returned on failure, so callers can still read the
                // existing names.
                return (true, links); // true -> Warning
            }

            return (false, links); // false -> OK
        }

        /// <summary>
        /// Check if link that would be created by pasting Folder already exists.<br/>
        /// -> In same Document-OData link table, source MUST NOT match targetfolderItemUriLinked
        /// AND
        /// (sourceDocumentEID MUST NOT match linkSourceEID OR ItemLinkType MUST NOT be
        /// ItemLinkTypes.Source).<br/>
        /// If Link already exists, error message with parameter provided message is shown.
        /// </summary>
        /// <param name="targetFolderItemURI">The item URI of the target Folder</param>
        /// <param name="sourceFolderItemURI">The item URI of the source Folder</param>
        /// <param name="sourceFolderName">The name of the source folder</param>
        /// <returns>It returns an async task. Function resutl contains:
        /// <list type="bullet">
        /// <item><description><b>true</b> -> Platform Error or when Link already exists (error was shown already)</description></item>
        /// <item><description><b>false</b> -> When Link NOT exists alredy.</description></item>
        /// </list>
        /// Committed of folder/document names from result tuple:
        /// <list type="bullet">
        /// <item><description><see cref="ItemLink"/>List with names is delivered.</description></item>
        /// </list>
        /// </returns>
        public async Task<(bool linkError, List<ItemLink> linkItems)> VerifyLinkAlreadyExists(ItemURI targetFolderItemURI,
                                                                                                ItemURI sourceFolderItemURI,
                                                                                                string sourceFolderName)
        {
            var targetItemUri = targetFolderItemURI.GetLinkedItemUri();
            // The source is resolved as well, so pasting a link of a folder is treated the same as
            // pasting the folder itself.
            var originalSource = sourceFolderItemURI.GetLinkedItemUri();

            var (links, error) = await BackendUtils.ItemLinks_GetLinksInFolder(targetItemUri);
            if (error is not null)
                return (true, null);

            // A folder link matches by Equals on the whole resolved ItemURI, unlike the document
            // overload, which compares only EIDs.
            var linkAlreadyExists = links?.Any(a => Equals(a.Source, originalSource)) == true;

            if (linkAlreadyExists)
            {
                Log.Debug("A link to the folder {Source} already exists at {Target}", sourceFolderItemURI, targetFolderItemURI);
                ShowFailure(string.Format(Localization.ValidationError_FolderLinkExists_Format, sourceFolderName));
                return (true, links); // true -> Warning
            }

            return (false, links); // false -> OK
        }

        /// <summary>
        /// Validation of Paste Folder or paste Document step 1-b.<br/>
        /// Verify that different hierarchies are allowed (source UNC connection items only!<br/>
        /// * Warning: Different Gsr never allowed
        /// * Error: AU only allowed for Documents from one source!<br/>
        /// * Info: Different Sharedsites
        /// </summary>
        /// <param name="sourceItemURI">Source <see cref="ItemURI"/> of the Folder or Document to check</param>
        /// <param name="targetItemURI">Target <see cref="ItemURI"/> to paste the Folder/Document to</param>
        /// <returns><b>True</b> -> When Source and Target Hierarchy Ids are NOT the same (error was shown already).</returns>
        public bool VerifyHierarchyForCopy(ItemURI sourceItemURI, ItemURI targetItemURI)
        {
            var sourceLinkedItemUri = sourceItemURI.GetLinkedItemUri();
            var targetLinkedItemUri = targetItemURI.GetLinkedItemUri();

            // The same hierarchy means no further check is needed, and nothing is shown. Site
            // types are looked up only when the hierarchies differ.
            if (sourceLinkedItemUri.HierarchyID == targetLinkedItemUri.HierarchyID)
            {
                return false;
            }

            Log.Debug("Source and target Hierarchy Ids are NOT the same! sourceItemURI={SourceItemURI}, targetItemURI={TargetItemURI}",
                sourceItemURI, targetItemURI);

            var sourceSite = BackendUtils.GetSiteType(sourceLinkedItemUri);
            var targetSiteType = BackendUtils.GetSiteType(targetLinkedItemUri);

            Log.Debug(" sourceSite={SourceSite}, targetSiteType={TargetSiteType}", sourceSite, targetSiteType);

            string message;
            // The order matters: AU on either side takes priority, then a mismatch of site types,
            // and only when both sites are of the same type does the generic different-hierarchy
            // message apply. Example: source AUSites and target SharedSites gives the flat-AU
            // message, not the between-sites one.
            if (sourceSite == HierarchySiteType.AUSites || targetSiteType == HierarchySiteType.AUSites)
                message = Localization.ValidationError_CopyDocFromFlatAU;
            else if (sourceSite != targetSiteType)
                message = Localization.ValidationError_CopyDocBetweenSites;
            else
                message = Localization.ValidationError_CopyDocBetweenGSR;

            // Every branch warns and returns true, so any difference in hierarchy blocks the copy.
            // The chosen text only explains why.
            ShowWarning(message);

            return true;
        }

        /// <summary>
        /// Validation of Paste Folder or paste Document - step 1-b.<br/>
        /// Verify that Cut+Paste into different hierarchy is not allowed!
        /// </summary>
        /// <param name="sourceItemURI">Source <see cref="ItemURI"/> of the Folder or Document to check</param>
        /// <param name="targetItemURI">Target <see cref="ItemURI"/> to paste the Folder/Document to</param>
        /// <returns><b>True</b> -> When Source and Target Hierarchy Ids are NOT the same (error was shown already).</returns>
        public bool VerifyHierarchyForMove(ItemURI sourceItemURI, ItemURI targetItemURI)
        {
            var sourceLinkedItemUri = sourceItemURI.GetLinkedItemUri();
            var targetLinkedItemUri = targetItemURI.GetLinkedItemUri();

            if (sourceLinkedItemUri.HierarchyID == targetLinkedItemUri.HierarchyID)
            {
                return false;
            }

            Log.Debug("Source and target Hierarchy Ids are NOT the same! sourceItemURI={SourceItemURI}, targetItemURI={TargetItemURI}",
                sourceItemURI, targetItemURI);

            var sourceSite = BackendUtils.GetSiteType(sourceLinkedItemUri);
            var targetSiteType = BackendUtils.GetSiteType(targetLinkedItemUri);

            Log.Debug(" sourceSite={SourceSite}, targetSiteType={TargetSiteType}", sourceSite, targetSiteType);

            string message;
            // HasEid separates a document (it has an EID) from a folder, and each gets its own
            // message text. Either way the move is rejected.
            if (sourceItemURI.HasEid)
            {
                //Document
                if (sourceSite != targetSiteType)
                {
                    message = Localization.ValidationError_MoveDocBetweenSites;
                }
                else
                {
                    message = Localization.ValidationError_MoveDocBetweenGSR;
                }
            }
            else
            {
                //Folder
                if (sourceSite != targetSiteType)
                {
                    message = Localization.ValidationError_MoveFolderBetweenSites;
                }
                else
                {
                    message = Localization.ValidationError_MoveFolderBetweenGSR;
                }
            }

            ShowWarning(message);

            return true;
        }

        /// <summary>
        /// Validation of Paste Folder or Paste Document - step 1-b.<br/>
        /// Verify that Cut+Paste into different Site is not allowed!
        /// </summary>
        /// <param name="sourceItemURI">Source <see cref="ItemURI"/> of the Folder or Document to check</param>
        /// <param name="targetItemURI">Target <see cref="ItemURI"/> to paste the Folder/Document to</param>
        /// <returns><b>True</b> when Source and Target <see cref="ItemURI"/> SiteIDs are not the same (error was shown already).</returns>
        public bool VerifySiteForMove(ItemURI sourceItemURI, ItemURI targetItemURI)
        {
            // Documents are skipped here because this check is only for folders; documents are
            // limited by the hierarchy check.
            if (sourceItemURI.HasEid)
            {
                return false;
            }

            // This compares the original site IDs rather than the linked URIs, so a folder reached
            // through a link is judged by the site it was opened in.
            var sourceSiteId = sourceItemURI.GetSiteIdOriginal();
            var targetSiteId = targetItemURI.GetSiteIdOriginal();

            if (sourceSiteId == targetSiteId)
            {
                return false;
            }

            Log.Debug("Source and target ItemURI SiteIds are NOT the same! sourceItemURI={SourceItemURI}, targetItemURI={TargetItemURI}", sourceItemURI, targetItemURI);
            ShowWarning(Localization.ValidationError_MoveFolderBetweenSiteIds);

            return true;
        }

        /// <summary>
        /// Check if PasteAsLink is currently executable
        /// </summary>
        /// <param name="selectedHierarchySiteType">Hierarchy site type of the current selection</param>
        /// <param name="selectedHierarchyElement">Selected <see cref="HierarchyElement" /> </param>
        /// <param name="selectedHierarchyElementStringItemUri">Selected <see cref="ItemURI" /> string</param>
        /// <param name="verifier">It returns result of validations that need async calls.
        /// <list type="bullet">
        /// <item><description><b>true</b> -> OK</description></item>
        /// <item><description><b>false</b> -> Error (message was shown already)</description></item>
        /// </list>
        /// </param>
        /// <returns><b>True</b> when Paste is possible</returns>
        public bool DocumentPasteAsLink_CanExecute(HierarchySiteType selectedHierarchySiteType,
                                                    HierarchyElement selectedHierarchyElement,
                                                    string selectedHierarchyElementStringItemUri,
                                                    Func<bool> verifier)
        {
            //Allow PasteAsLink just for UnifyServer Sites (temporary modification)
            if ((selectedHierarchySiteType == HierarchySiteType.MySites
                    || selectedHierarchySiteType == HierarchySiteType.GlobalSites
                    || selectedHierarchySiteType == HierarchySiteType.SharedSites
                )
                && selectedHierarchyElement != null
                && selectedHierarchyElement.ElementType != ElementType.ETDummy
                && !string.IsNullOrEmpty(selectedHierarchyElementStringItemUri)
                && !selectedHierarchyElement.ItemUri.EqualsItemUri("shareddocuments"))
            {
                // A new ItemURI is built from the string with no try/catch, so a string that does
                // not parse throws out of this CanExecute call. AU sites are excluded even when
                // the selection passes the site-type check above.
                if (BackendUtils.GetSiteType(new ItemURI(selectedHierarchyElementStringItemUri)) != HierarchySiteType.AUSites)
                {
                    //Document
                    if (verifier == null)
                    {
                        // A null verifier means only the synchronous checks apply. Otherwise its
                        // result decides, and it is expected to show its own message when it
                        // fails.
                        return true;
                    }

                    return verifier();
                }
            }

            return false;
        }

        /// <summary>
        /// Should UI element with 'Paste As Link for Document' command to be visible<br/>
        /// (that requires defined <see cref="Nornenia.Unify.Common.HierarchyElement.ItemUri" /> property).
        /// </summary>
        /// <param name="element">Element to check</param>
        /// <returns> <b>True</b> if the UI element should be visible</returns>
        public bool DocumentPasteAsLink_ShouldBeVisible(HierarchyElement element)
        {
            return IsValidFolderItemUri(element);
        }

        /// <summary>
        /// Check that Folder is valid<br/>
        /// (Is initialized and have folder or document <see cref="ItemURI" />)
        /// </summary>
        /// <param name="element">Element to check</param>
        /// <returns><b>True</b> when Item is valid folder/document</returns>
        public static bool IsValidFolderItemUri(HierarchyElement element)
        {
            // A hierarchy URI with id 0 is the root placeholder, not a real folder or document, so
            // it is excluded even though it has the item scheme.
            return element != null
                   && element.ElementType != ElementType.ETDummy
                   && element.ItemUri != null
                   && element.ItemUri.StartsWith("nornenia-item://")
                   && !element.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf=");
        }

        /// <summary>
        /// Validation of Paste Folder or Paste Document - step 2A-b.<br/>
        /// Verify that target is not a child of the selected folder!
        /// </summary>
        /// <param name="sourceItemURI">Source <see cref="ItemURI"/> of the Folder or Document to check</param>
        /// <param name="targetItemURI">Target <see cref="ItemURI"/> to paste the Folder/Document to</param>
        /// <returns>True when Target is a child of the selected folder!</returns>
        public bool VerifyTargetIsNotChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI)
        {
            // The URIs are rebuilt from ShortItemUrl so that IsChild compares only the core path
            // without extra URI parts. A null ShortItemUrl here would reach the ItemURI
            // constructor.
            var sourceItemUri = new ItemURI(sourceItemURI.GetLinkedItemUri().ShortItemUrl);
            var targetItemUri = new ItemURI(targetItemURI.GetLinkedItemUri().ShortItemUrl);

            // Returning true blocks moving a folder into its own subtree, which would create a
            // cycle.
            if (!sourceItemUri.IsChild(targetItemUri))
            {
                return false;
            }

            Log.Debug("Target is a child element of the source! targetItemURI={TargetItemURI}, sourceItemURI={SourceItemURI}", targetItemURI, sourceItemURI);
            ShowWarning(Localization.ValidationError_CannotMoveToChildFolder);

            return true;
        }

        /// <summary>
        /// Validation of Paste Folder or Paste Document - step 2A-b.<br/>
        /// Verify that both elements have the same parent already.
        /// </summary>
        /// <param name="sourceItemURI">Source <see cref="ItemURI"/> of the Folder or Document to check</param>
        /// <param name="targetItemURI">Target <see cref="ItemURI"/> to paste the Folder/Document to</param>
        /// <returns><b>True</b> when Target is a direct child folder of the source (error was shown already)</returns>
        public bool VerifySourceIsNoDirectChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI)
        {
            var sourceItemUri = sourceItemURI.GetLinkedItemUri();
            var targetItemUri = targetItemURI.GetLinkedItemUri();

            // Both conditions are needed. IsChild alone is true for any descendant, and the level
            // check narrows it to a direct child. Example: target at level 3 and source at level 4
            // means the source already sits in the target, so the paste would change nothing.
            if (targetItemUri.IsChild(sourceItemUri)
                && targetItemUri.GetLevelCount() + 1 == sourceItemUri.GetLevelCount())
            {
                Log.Debug("Source is already a child of the target! targetItemURI={TargetItemURI}, sourceItemURI={SourceItemURI}", targetItemURI, sourceItemURI);
                ShowWarning(Localization.ValidationError_MoveFolderAlreadyExists);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Validation of Paste Folder or Paste Document - step 3-b.<br/>
        /// Verify that element count including children is not grater than 10.
        /// </summary>
        /// <param name="sourceElementItemURI">Source <see cref="ItemURI"/> of the Folder or Document to check</param>
        /// <param name="targetElementItemURI">Target <see cref="ItemURI"/> to paste the Folder/Document to</param>
        /// <returns><b>True</b> true when Element count including children is grater than 10 (error was shown already).</returns>
        public async Task<bool> VerifyLevelCount(ItemURI sourceElementItemURI, ItemURI targetElementItemURI)
        {
            // Depth limit: target level plus the depth the backend reports for the source must not
            // exceed 10. Example: 7 + 3 = 10 passes, while 7 + 4 = 11 is rejected.
            var targetLevelCount = targetElementItemURI.GetLevelCount();
            Log.Debug("targetItemUri={TargetElementItemURI}, level={TargetLevelCount}", targetElementItemURI, targetLevelCount);

            var tupleSourceLevelCount = await BackendUtils.Element_GetLevelCountAsync(sourceElementItemURI.ShortUrl);
            // If the backend call fails, the result counts as a violation (true), so the paste
            // stops instead of going ahead with unchecked depth.
            if (tupleSourceLevelCount.Exception is not null)
            {
                Log.Error(tupleSourceLevelCount.Exception, "Failed to get Element Level Count for ItemUri={ItemUri}", sourceElementItemURI.ShortUrl);
                ShowFailure(Localization.ValidationError_CheckFolderLevels);
                return true;
            }

            var sourceLevelCount = tupleSourceLevelCount.Result;
            Log.Debug("sourceItemURI.ShortUrl={SourceElementItemURI}, number of children={SourceChildLevelCount}", sourceElementItemURI.ShortUrl, sourceLevelCount);

            var totalLevelCount = sourceLevelCount + targetLevelCount;
            if (totalLevelCount > 10)
            {
                Log.Debug("Target level + number of children of the source is {TotalLevelCount} which is higher than 10!", totalLevelCount);
                ShowWarning(Localization.ValidationError_ToManySubFolders);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Validation of Paste Folder or Paste Document - step 3-b.<br/>
        /// Verify if the target element is allowed to hold the source element as a child.
        /// </summary>
        /// <param name="parentType">Parent <see cref="ElementType" />, the type of the element that is pasted into.</param>
        /// <param name="childType">Child <see cref="ElementType" />, the type of the element that is pasted.</param>
        /// <returns><b>true</b> when the child is not allowed in the parent (error was reported already).</returns>
        public bool VerifyChildTypeIsAllowed(ElementType parentType, ElementType childType)
        {
            // The rule for allowed parent and child types is kept in HierarchyElement. This method
            // only adds the warning, formatted with the display names of both types.
            if (!HierarchyElement.ChildTypeIsAllowed(parentType, childType))
            {
                ShowWarning(string.Format(Localization.Warning_CategoryIsNotAllowed, childType.ValueFromElementType(), parentType.ValueFromElementType()));

                return true;
            }

            return false;
        }

        /// <summary>
        /// Verify security rights for Cut Document(s) or Folder(s).
        /// </summary>
        /// <param name="itemUri"><see cref="ItemURI" /> to verify</param>
        /// <param name="itemUriName">The item Uri name. Only used for logging purpose.</param>
        /// <returns><b>True</b> if required rights are missing - error was reported already)</returns>
        public bool VerifySecurityForCut(ItemURI itemUri, string itemUriName)
        {
            // Rights are checked on the linked item, because the permissions of a link are those
            // of its target.
            var shortUrl = itemUri.GetLinkedItemUri().ShortUrl;

            if (itemUri.HasEid)
            {
                // A document needs only the Cut right. A folder needs both Read and Delete,
                // checked in that order, and only the first missing right is shown.
                if (!BackendUtils.Security_IsAllowed(shortUrl, DocumentRights.CutIsAllowed))
                {
                    Log.Debug("Security is not allowed to Move Documents for {ItemUriName}={ItemUri}", itemUriName, itemUri);
                    ShowNoRight(DocumentRights.CutIsAllowed);
                    return true;
                }
            }
            else
            {
                if (!BackendUtils.Security_IsAllowed(shortUrl, FolderRights.Read))
                {
                    Log.Debug("Security is not allowed to Read Folder for {ItemUriName}={ItemUri}", itemUriName, itemUri);
                    ShowNoRight(FolderRights.Read);
                    return true;
                }

                if (!BackendUtils.Security_IsAllowed(shortUrl, FolderRights.Delete))
                {
                    Log.Debug("Security is not allowed to Delete Folder for {ItemUriName}={ItemUri}", itemUriName, itemUri);
                    ShowNoRight(FolderRights.Delete);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Verify security rights for Copy Folder or Document.
        /// </summary>
        /// <param name="itemUri">Target <see cref="ItemURI" /> to verify</param>
        /// <param name="itemUriName">The item Uri name. Only used for logging purpose.</param>
        /// <returns><b>True</b> if required rights are missing - error was reported already).</returns>
        public bool VerifySecurityForCopy(ItemURI itemUri, string itemUriName)
        {
            var shortUrl = itemUri.GetLinkedItemUri().ShortUrl;
            // Documents and folders are both checked against the document Copy right.
            if (BackendUtils.Security_IsAllowed(shortUrl, DocumentRights.CopyIsAllowed))
            {
                return false;
            }

            Log.Debug("Security is not allowed to Copy Documents for {ItemUriName}={ItemUri}", itemUriName, itemUri);
            ShowNoRight(DocumentRights.CopyIsAllowed);
            return true;
        }

        /// <summary>
        /// Verify security rights for Paste Folder or Document.
        /// </summary>
        /// <param name="itemUri">Target <see cref="ItemURI" /> to verify</param>
        /// <param name="itemUriName">The item Uri name. Only used for logging purpose</param>
        /// <param name="forDocument">
        /// <list type="bullet">
        /// <item><description><b>true</b> -> Check for Create Document right</description></item>
        /// <item><description><b>false</b> -> Check for Create Folder right</description></item>
        /// </list>
        /// </param>
        /// <returns><b>True</b> if required rights are missing - error was reported already)</returns>
        public bool VerifySecurityForPaste(ItemURI itemUri, string itemUriName, bool forDocument)
        {
            var shortUrl = itemUri.GetLinkedItemUri().ShortUrl;

            if (forDocument)
            {
                if (BackendUtils.Security_IsAllowed(shortUrl, DocumentRights.Create))
                {
                    return false;
                }

                Log.Debug("Security is not allowed to Create Documents in {ItemUriName}={ItemUri}", itemUriName, itemUri);
                ShowNoRight(DocumentRights.Create);
            }
            else
            {
                if (BackendUtils.Security_IsAllowed(shortUrl, FolderRights.Create))
                {
                    return false;
                }

                Log.Debug("Security is not allowed to Create Folder in {ItemUriName}={ItemUri}", itemUriName, itemUri);
                ShowNoRight(FolderRights.Create);
            }

            // This line is reached only when the right for the chosen kind is missing. A message
            // has already been shown, so true just tells the caller to stop.
            return true;
        }

        /// <summary>
        /// Validation of Paste Folder or Paste Document - step 3-b.<br/>
        /// Check if the name is unique in target.
        /// </summary>
        /// <param name="sourceDocumentName">Source document name</param>
        /// <param name="targetElementItemURI">Target item URI</param>
        /// <returns>
        /// Tuple which item1 is true when an exception occurred
        ///</returns>
        public async Task<(bool Error, NameUnique NameUnique)> CheckUniqueDocumentName(string sourceDocumentName, ItemURI targetElementItemURI)
        {
            var uniqueNameTuple = await BackendUtils.Document_ValidateNameForCreateAsync(sourceDocumentName, targetElementItemURI.ShortUrl);
            // On success the uniqueness verdict is handed back to the caller as it is; deciding
            // whether the name clashes is left to the caller. NameUnique is null only when Error
            // is true.
            if (uniqueNameTuple.Exception is null)
                return (false, uniqueNameTuple.Result);

            Log.Error(uniqueNameTuple.Exception, "Failed to check if Name is Unique! targetItemURI={TargetElementItemURI}, sourceDocument.WebDavName={SourceDocumentName}",
                targetElementItemURI, sourceDocumentName);
            ShowFailure(Localization.Import_Error_CheckUniqueDocName);
            return (true, null);
        }

        /// <summary>
        /// Validation of Paste Folder or Paste Document - step 3-b.<br/>
        /// Check if the name is unique in target.
        /// </summary>
        /// <param name="sourceElementName">Source element name</param>
        /// <param name="sourceElementFormatId">Source element format id</param>
        /// <param name="targetElementItemURI">Target item URI</param>
        /// <returns>
        /// Tuple which item1 is true when an exception occurred
        ///</returns>
        public async Task<(bool Error, NameUnique NameUnique)> CheckUniqueElementName(string sourceElementName, int sourceElementFormatId, ItemURI targetElementItemURI)
        {
            // The format id is passed because folder-name uniqueness in the backend depends on the
            // element format.
            var uniqueNameTuple = await BackendUtils.Element_ValidateNameForCreateAsync(sourceElementName, targetElementItemURI.ShortUrl, sourceElementFormatId);
            if (uniqueNameTuple.Exception is null)
                return (false, uniqueNameTuple.Result);

            Log.Error(uniqueNameTuple.Exception,
                "Failed to check if Name is Unique! targetItemURI={TargetElementItemURI}, sourceElement.WebDavName={SourceElementName}, sourceElement.FormatId={SourceFormatId}",
                targetElementItemURI, sourceElementName, sourceElementFormatId);
            ShowFailure(Localization.Import_Error_CheckUniqueFolderName);
            return (true, null);
        }

        /// <summary>Fetch <see cref="HierarchyDocument" /> or reports an error.</summary>
        /// <param name="itemURI"><see cref="ItemURI" /> of the document to get</param>
        /// <param name="itemUriName">The item Uri name. Only used for logging purpose.</param>
        /// <returns><see cref="HierarchyDocument" /> of the item or <b>null</b>.</returns>
        public async Task<HierarchyDocument?> FetchHierarchyDocument(ItemURI itemURI, string itemUriName)
        {
            var documentTuple = await BackendUtils.Document_GetByItemUriAsync(itemURI.ShortUrl);
            // A null result without an exception also counts as a failure; the logged exception is
            // then null.
            if (documentTuple.Exception is null && documentTuple.Result is not null)
                return documentTuple.Result;

            Log.Error(documentTuple.Exception, "Failed to get HierarchyDocument for {ItemUriName}={ItemURI}", itemUriName, itemURI);
            ShowFailure(Localization.Import_Error_DownloadDocInfo);
            return null;
        }

        /// <summary>Fetch <see cref="HierarchyElement" /> or reports an error.</summary>
        /// <param name="itemURI"><see cref="ItemURI" /> of the folder to get</param>
        /// <param name="itemUriName">The item Uri name. Only used for logging purpose.</param>
        /// <returns><see cref="HierarchyElement" /> of the item or <b>null</b>.</returns>
        public async Task<HierarchyElement?> FetchHierarchyElement(ItemURI itemURI, string itemUriName)
        {
            var elementTuple = await BackendUtils.Element_GetAsync(itemURI.ShortUrl);
            if (elementTuple.Exception is null && elementTuple.Result is not null)
                return elementTuple.Result;

            Log.Error(elementTuple.Exception, "Failed to get HierarchyElement for {ItemUriName}={ItemURI}", itemUriName, itemURI);
            ShowFailure(Localization.Import_Error_DownloadFolderInfo);
            return null;
        }

        /// <summary>Fetch <see cref="ElementFormat" /> or reports an error.</summary>
        /// <param name="formatId"><see cref="ElementFormat.ElementFormatID" / id> of the format to get</param>
        /// <param name="formatIdName">The format Id name. Only used for logging purpose.</param>
        /// <returns><see cref="ElementFormat" /> of the format or <b>null</b>.</returns>
        public async Task<ElementFormat?> FetchElementFormatById(int formatId, string formatIdName)
        {
            var elementFormatTuple = await BackendUtils.ElementFormat_GetByIdAsync(formatId);
            if (elementFormatTuple.Exception is null && elementFormatTuple.Result != null)
                return elementFormatTuple.Result;

            Log.Error(elementFormatTuple.Exception, "Failed to get ElementFormat for {FormatIdName}=#{FormatId}", formatIdName, formatId);
            ShowFailure(Localization.Import_Error_DownloadFormatInfo);
            return null;
        }

        /// <summary>
        /// Get list of child <see cref="ItemURI"/>s contained in a given parent <see cref="ItemURI"/><br/>
        /// May be called with Folder/Document as ItemUri or linked ItemUri
        /// </summary>
        /// <param name="folderItemUriOrLink">The parent <see cref="ItemURI"/> or linked ItemUri</param>
        /// <returns>
        /// <b>Success:</b> Possibly empty array of child <see cref="ItemURI"/>s.<br/>
        /// <b>Failure:</b> Empty array will be returned by function.
        /// </returns>
        public async Task<ItemURI[]> GetLinksInFolder(ItemURI folderItemUriOrLink)
        {
            // ConfigureAwait(false) means the code after the await may run off the UI thread, and
            // no UI call happens on this path. The method never throws for backend errors and
            // gives an empty array instead, so callers cannot tell "no links" from "failed".
            var (links, error) = await BackendUtils.ItemLinks_GetLinksInFolder(folderItemUriOrLink).ConfigureAwait(false);
            if (error is null && links is not null)
                return links?.Select(a => a.Source).Where(a => a is not null).Cast<ItemURI>().ToArray() ?? Array.Empty<ItemURI>();

            Log.Error(error, "Failed to get links for folder {Folder}", folderItemUriOrLink);
            return Array.Empty<ItemURI>();
        }

        /// <summary>
        /// Creates a new Item Link between the source and target Items.
        /// </summary>
        /// <param name="description">Description of the item link</param>
        /// <param name="sourceItemUriOrLink">The source ItemUri</param>
        /// <param name="targetItemUriOrLink">The target ItemUri</param>
        /// <param name="linkType">Type of the link to create</param>
        /// <returns>
        /// Id of the created <see cref="ItemLink.Id"/>
        /// </returns>
        /// <exception cref="ItemOperationsException{ItemValidationsErrorType}" />
        public async Task<int> ItemLink_Create(string description, string sourceItemUriOrLink, string targetItemUriOrLink, ItemLinkType linkType)
        {
            var (linkId, error) = await BackendUtils.ItemLink_CreateAsync(description, sourceItemUriOrLink, targetItemUriOrLink, linkType).ConfigureAwait(false);
            // A link id of 0 counts as a failure even without an error, because a created link
            // must have a non-zero id.
            if (error is null && linkId != 0)
            {
                return linkId;
            }

            // Unlike the other wrappers here, this method throws and shows nothing. Every failure
            // is tagged LinkAlreadyExists, even when the backend error had another cause.
            throw new ItemOperationsException<ItemValidationsErrorType>(ItemValidationsErrorType.LinkAlreadyExists, "Error creating link: " +
                                new { description, sourceItemUriOrLink, targetItemUriOrLink, linkType }.FormatParameters(), error);
        }

        /// <summary>Map source document fields to target items-based on the name</summary>
        /// <param name="sourceDocument">Source document</param>
        /// <param name="sourceElementFormat">Source element format</param>
        /// <param name="targetElementFormat">Target element format</param>
        /// <param name="notMappedSrcFields">Not mapped source fields</param>
        /// <returns>Mapped target document</returns>
        public HierarchyDocument MapByCommonName(HierarchyDocument sourceDocument, ElementFormat sourceElementFormat, ElementFormat targetElementFormat,
                                                IList<DocumentFieldViewSettings> notMappedSrcFields = null)
        {
            return HierarchyItemHelper.MapByCommonName(sourceDocument, sourceElementFormat, targetElementFormat, Log, notMappedSrcFields);
        }

        /// <summary>
        /// Moves the Document to the specified Target
        /// </summary>
        /// <param name="sourceDocument">Source document to move</param>
        /// <param name="targetItemUri">The to document must be moved</param>
        /// <returns>The new <see cref="ItemURI"/> if the document was moved otherwise 'null'</returns>
        public async Task<string> MoveDocument(HierarchyDocument sourceDocument, string targetItemUri)
        {
            // This changes the caller's document in place. The status flags are masked before
            // sending, so only the bits allowed for a move reach the backend, and the mask stays
            // applied even when the move fails.
            sourceDocument.ItemStatus &= ItemStatuses.MoveDocumentMask;
            var (newItemUri, error) = await BackendUtils.Document_MoveAsync(sourceDocument, targetItemUri);

            if (error is null)
            {
                return newItemUri;
            }

            Log.Error(error, "Failed to move Document! sourceDocument={SourceDocument}, targetItemUri={TargetItemUri}", sourceDocument, targetItemUri);
            ShowFailure(Localization.Import_Error_MoveDocument);
            return null;
        }

        /// <summary>
        /// Copies the Document to the specified Target.
        /// </summary>
        /// <param name="sourceDocument">Source document to copy</param>
        /// <param name="targetItemUri">The to document must be copied</param>
        /// <returns>The new <see cref="ItemURI"/> if the document was copied otherwise 'null'.</returns>
        public async Task<string> CopyDocument(HierarchyDocument sourceDocument, string targetItemUri)
        {
            // Same as for a move, but with the copy mask. The caller's document keeps the masked
            // status afterwards.
            sourceDocument.ItemStatus &= ItemStatuses.CopyDocumentMask;
            var (newItemUri, error) = await BackendUtils.Document_CopyAsync(sourceDocument, targetItemUri);

            if (error is null)
            {
                return newItemUri;
            }

            Log.Error(error, "Failed to copy Document! sourceDocument={SourceDocument}, targetItemUri={TargetItemUri}", sourceDocument, targetItemUri);
            ShowFailure(Localization.Import_Error_CopyDocument);
            return null;
        }


        /// <summary>
        /// Moves the given source Element to the target Element.<br/>
        /// NB: Both elements must belong to the same Hierarchy.
        /// </summary>
        /// <param name="sourceElement">Source document to move</param>
        /// <param name="targetElement">The to document must be moved</param>
        /// <returns>The new <see cref="ItemURI"/> if the document was moved otherwise 'null'</returns>
        public async Task<string> MoveElement(HierarchyElement sourceElement, HierarchyElement targetElement)
        {
            // Nothing here checks that both elements are in the same hierarchy. The caller must
            // run VerifyHierarchyForMove first.
            var (newItemUri, error) = await BackendUtils.Element_MoveAsync(sourceElement, targetElement);

            if (error is null)
            {
                return newItemUri;
            }

            Log.Error(error, "Failed to move Folder! sourceElement={SourceElement}, targetElement={TargetElement}", sourceElement, targetElement);
            ShowFailure(Localization.Import_Error_MoveFolder);
            return null;
        }

        /// <summary>Call Element_AuthorizeForMove method on back-end.</summary>
        /// <param name="sourceUri">Source item URI.</param>
        /// <param name="targetUri">Target item URI.</param>
        /// <returns><see cref="List{AuthorizeForTransferResult}" /> reporting type and result of permission for different elements.</returns>
        [Obsolete("Replaced by see AuthorizeForTransfer(string, string, TransferType)")]
        public async Task<List<AuthorizeForTransferResult>?> Element_AuthorizeForMove(string sourceUri, string targetUri)
        {
            var (results, error) = await BackendUtils.Element_AuthorizeForMove(sourceUri, targetUri);
            if (error is null)
            {
                return results;
            }

            Log.Error(error, "Failed to move authorize fro move Folder! sourceElement={SourceUri}, targetElement={TargetUri}", sourceUri, targetUri);
            ShowFailure(Localization.Import_Error_MoveFolder);
            return null;
        }

        /// <summary>Call AuthorizeForTransfer method on back-end.</summary>
        /// <param name="sourceUri">Source item URI.</param>
        /// <param name="targetUri">Target item URI.</param>
        /// <param name="transferType">Transfer type to authorize</param>
        /// <returns><see cref="List{AuthorizeForTransferResult}" /> reporting type and result of permission for different elements.</returns>
        public async Task<List<AuthorizeForTransferResult>?> AuthorizeForTransfer(string sourceUri, string targetUri, TransferType transferType)
        {
            // Any backend error is shown with the move-folder failure text, whatever the transfer
            // type.
            var (results, error) = await BackendUtils.AuthorizeForTransfer(sourceUri, targetUri, transferType);
            if (error is null)
            {
                return results;
            }

            Log.Error(error, "Failed to move authorize for move Folder! sourceUri={SourceUri}, targetUri={TargetUri}, transferType={TransferType}", sourceUri, targetUri, transferType);
            ShowFailure(Localization.Import_Error_MoveFolder);
            return null;
        }


        #region Routed UI-related methods

        /// <summary>Shows warning by calling back-end method back.</summary>
        /// <param name="message">Message to display.</param>
        public void ShowWarning(string message)
        {
            // These UI helpers are public so callers can send their own messages through the same
            // optional sink and payload.
            UiUtils?.ShowWarning(message, payload: Payload);
        }

        /// <summary>Displays 'no right' warning by calling back-end method back.</summary>
        /// <param name="folderRight">Folder right that is missing.</param>
        public void ShowNoRight(FolderRights folderRight)
        {
            UiUtils?.ShowNoRight(folderRight, payload: Payload);
        }

        /// <summary>Displays 'no right' warning by calling back-end method back.</summary>
        /// <param name="documentRight">Document right that is missing.</param>
        public void ShowNoRight(DocumentRights documentRight)
        {
            UiUtils?.ShowNoRight(documentRight, payload: Payload);
        }

        /// <summary>Shows failure by calling back-end method back.</summary>
        /// <param name="message">Message to display.</param>
        private void ShowFailure(string message)
        {
            UiUtils?.ShowFailure(message, payload: Payload);
        }

        #endregion
    }
}
