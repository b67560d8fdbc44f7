/*
 * Adapts an IHierarchyProvider to the IItemValidationsUtilsBackend contract, so validation code
 * can query site types, rights, names, documents, elements, formats and links, and can create
 * links or move and copy items. Most async methods await one provider call and unpack its
 * HierarchyProviderResult into a tuple. On success the tuple holds the result and a null
 * exception. On failure it holds the default value and the provider's exception, so callers must
 * check the exception slot rather than rely on a non-default result. The security checks and the
 * site lookup run synchronously and return the provider's answer directly.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Common;
using cyroRel.Common.ItemOperations;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.ItemValidations
{
    /// <summary>
    /// Holds no state beyond the provider, and adds no logic of its own apart from the null guards
    /// and the fallback described below.
    /// </summary>
    public class ItemValidationsUtilsHierarchyProviderBackend : IItemValidationsUtilsBackend
    {
        /// <summary>
        /// Used by every member; it is set once in the constructor and is non-null afterwards.
        /// </summary>
        private readonly IHierarchyProvider _hierarchyProvider;

        public ItemValidationsUtilsHierarchyProviderBackend(IHierarchyProvider hierarchyProvider)
        {
            // Rejecting null here means no other member needs its own null check before calling
            // the provider.
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
        }

        public HierarchySiteType? GetSiteType(ItemURI itemUri)
        {
            // A null itemUri is looked up as hierarchy id 0 instead of failing. If ByHierarchyId
            // finds no site, the null-conditional access returns null rather than throwing.
            return _hierarchyProvider.GetSiteItemsSync().ByHierarchyId(itemUri?.HierarchyID ?? 0)?.SiteType;
        }

        /// <summary>
        /// This overload and the next differ only in the rights enum. The compiler picks the
        /// matching provider overload from the type of the right argument.
        /// </summary>
        public bool Security_IsAllowed(string docUriOrLink, Nornenia.Security.DocumentRights right)
        {
            return _hierarchyProvider.Security_IsAllowed(docUriOrLink, right);
        }

        public bool Security_IsAllowed(string itemUri, Nornenia.Security.FolderRights right)
        {
            return _hierarchyProvider.Security_IsAllowed(itemUri, right);
        }

        public async Task<(List<ItemLink>, Exception)> ItemLinks_GetLinksInFolder(ItemURI targetFolderItemUriOrLink)
        {
            // ConfigureAwait(false) lets the continuation run without the captured synchronization
            // context. Only this method and ItemLink_CreateAsync do this; the others await
            // normally.
            HierarchyProviderResult<List<ItemLink>> itemLinks = await _hierarchyProvider.ItemLinks_GetLinksInFolder(targetFolderItemUriOrLink).ConfigureAwait(false);
            if (itemLinks.IsSuccess)
            {
                return (itemLinks.Result, default);
            }

            // On failure the list slot is null and only the exception carries information.
            return (default, itemLinks?.Exception);
        }

        public async Task<(int itemLinkId, Exception)> ItemLink_CreateAsync(string description, string sourceItemUriOrLink, string targetItemUriOrLink, ItemLinkType linkType)
        {
            HierarchyProviderResult<int> createdItemLink = await _hierarchyProvider.ItemLink_CreateAsync(description, sourceItemUriOrLink, targetItemUriOrLink, linkType).ConfigureAwait(false);
            if (createdItemLink.IsSuccess)
            {
                // On success the tuple carries the provider's integer result, and the exception
                // slot is null.
                return (createdItemLink.Result, default);
            }

            return (default, createdItemLink.Exception);
        }

        public async Task<(int Result, Exception Exception)> Element_GetLevelCountAsync(string itemUri)
        {
            // A null itemUri returns (0, null) without calling the provider. This is the same
            // tuple as a successful count of zero.
            if (itemUri is null)
            {
                return (default, default);
            }

            var siblingNames = await _hierarchyProvider.Element_GetLevelCountAsync(itemUri);
            if (siblingNames.IsSuccess)
            {
                return (siblingNames.Result, default);
            }

            return (default, siblingNames.Exception);
        }

        /// <summary>
        /// The NameUnique result is returned unchanged. Any decision about a name clash is left to
        /// the caller.
        /// </summary>
        public async Task<(NameUnique Result, Exception Exception)> Document_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri)
        {
            HierarchyProviderResult<NameUnique> uniqueName = await _hierarchyProvider.Document_ValidateNameForCreateAsync(webDavName, parentElementItemUri);
            if (uniqueName.IsSuccess)
            {
                return (uniqueName.Result, default);
            }

            return (default, uniqueName.Exception);
        }

        public async Task<(NameUnique Result, Exception Exception)> Element_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId)
        {
            HierarchyProviderResult<NameUnique> uniqueName = await _hierarchyProvider.Element_ValidateNameForCreateAsync(webDavName, parentElementItemUri, elementFormatId);
            if (uniqueName.IsSuccess)
            {
                return (uniqueName.Result, default);
            }

            return (default, uniqueName.Exception);
        }

        /// <summary>
        /// returnDeleted is passed straight through and defaults to false, so deleted documents are
        /// requested only when the caller asks for them.
        /// </summary>
        public async Task<(HierarchyDocument Result, Exception Exception)> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false)
        {
            HierarchyProviderResult<HierarchyDocument> sourceDocument = await _hierarchyProvider.Document_GetByItemUriAsync(documentItemUri, returnDeleted);
            if (sourceDocument.IsSuccess)
            {
                return (sourceDocument.Result, default);
            }

            return (default, sourceDocument.Exception);
        }

        public async Task<(HierarchyElement Result, Exception Exception)> Element_GetAsync(string itemUri)
        {
            HierarchyProviderResult<HierarchyElement> sourceFolder = await _hierarchyProvider.Element_GetAsync(itemUri);
            if (sourceFolder.IsSuccess)
            {
                return (sourceFolder.Result, default);
            }

            return (default, sourceFolder.Exception);
        }

        /// <summary>
        /// A failed format lookup yields a null ElementFormat alongside the exception.
        /// </summary>
        public async Task<(ElementFormat Result, Exception Exception)> ElementFormat_GetByIdAsync(int ownerFormatId)
        {
            HierarchyProviderResult<ElementFormat> targetFolderFormat = await _hierarchyProvider.ElementFormat_GetByIdAsync(ownerFormatId);
            if (targetFolderFormat.IsSuccess)
            {
                return (targetFolderFormat.Result, default);
            }

            return (default, targetFolderFormat.Exception);
        }

        /// <summary>
        /// On success the string is whatever the provider returns for the move, passed on
        /// unchanged.
        /// </summary>
        public async Task<(string, Exception)> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri)
        {
            HierarchyProviderResult<string> targetItemUriMove = await _hierarchyProvider.Document_MoveAsync(sourceDocument, targetItemUri);
            if (targetItemUriMove.IsSuccess)
            {
                return (targetItemUriMove.Result, default);
            }

            return (default, targetItemUriMove.Exception);
        }

        /// <summary>
        /// Mirrors Document_MoveAsync but calls the provider's copy operation.
        /// </summary>
        public async Task<(string, Exception)> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri)
        {
            HierarchyProviderResult<string> targetItemUriCopy = await _hierarchyProvider.Document_CopyAsync(sourceDocument, targetItemUri);
            if (targetItemUriCopy.IsSuccess)
            {
                return (targetItemUriCopy.Result, default);
            }

            return (default, targetItemUriCopy.Exception);
        }


        /// <summary>
        /// Takes already loaded element objects rather than URIs, so callers usually fetch both
        /// with Element_GetAsync first.
        /// </summary>
        public async Task<(string, Exception)> Element_MoveAsync(HierarchyElement sourceFolder, HierarchyElement targetFolder)
        {
            HierarchyProviderResult<string> targetItemUriMove = await _hierarchyProvider.Element_MoveAsync(sourceFolder, targetFolder);
            if (targetItemUriMove.IsSuccess)
            {
                return (targetItemUriMove.Result, default);
            }

            return (default, targetItemUriMove.Exception);
        }

		/// <summary>
		/// Equivalent to AuthorizeForTransfer with TransferType.MoveFolder.
		/// </summary>
		[Obsolete("Replaced by see AuthorizeForTransfer(string, string, TransferType)")]
        public async Task<(List<AuthorizeForTransferResult>, Exception)> Element_AuthorizeForMove(string sourceUri, string targetUri)
        {
            // Calls AuthorizeForTransfer through the IElementProvider interface with
            // TransferType.MoveFolder and null as the last argument. The explicit cast throws
            // InvalidCastException if the provider does not implement IElementProvider.
            var authorizeForMoveResult = await ((IElementProvider)_hierarchyProvider).AuthorizeForTransfer(sourceUri, targetUri, TransferType.MoveFolder, null);
            if (authorizeForMoveResult.IsSuccess)
            {
                return (authorizeForMoveResult.Result, default);
            }

            return (default, authorizeForMoveResult.Exception);
        }

		/// <summary>
		/// Lets the caller choose the transfer type and calls the provider through
		/// IHierarchyProvider with no cast. The last argument is always null, and the result is
		/// unpacked in the same way as the other methods.
		/// </summary>
		public async Task<(List<AuthorizeForTransferResult>, Exception)> AuthorizeForTransfer(string sourceUri, string targetUri, TransferType transferType)
		{
			var authorizeForMoveResult = await _hierarchyProvider.AuthorizeForTransfer(sourceUri, targetUri, transferType, null);
			if (authorizeForMoveResult.IsSuccess)
			{
				return (authorizeForMoveResult.Result, default);
			}

			return (default, authorizeForMoveResult.Exception);
		}
	}
}
