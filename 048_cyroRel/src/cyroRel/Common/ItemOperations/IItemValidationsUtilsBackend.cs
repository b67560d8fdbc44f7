/*
 * Backend contract behind the item validations. Every async member returns a tuple whose last
 * element is an Exception, so a caller must inspect it alongside the result. GetSiteType is
 * synchronous and returns null for deleted items. Security checks come as overloads for document
 * rights and folder rights.
 */
using System;
using cyroRel.Common.Hints;
using Nornenia.Security;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Common.ItemOperations;

public interface IItemValidationsUtilsBackend
{
	/// <returns>Null, for deleted items</returns>
	public HierarchySiteType? GetSiteType(ItemURI itemUri);

	/// <summary>
	/// The overload is chosen by the rights type: DocumentRights takes a document URI or link,
	/// FolderRights an item URI.
	/// </summary>
	public bool Security_IsAllowed(string docUriOrLink, DocumentRights right);
	public bool Security_IsAllowed(string itemUri, FolderRights right);

	public Task<(List<ItemLink>, Exception)> ItemLinks_GetLinksInFolder(ItemURI targetFolderItemUriOrLink);
	public Task<(int itemLinkId, Exception)> ItemLink_CreateAsync(string description, string sourceItemUriOrLink, string targetItemUriOrLink, ItemLinkType linkType);

	public Task<(int Result, Exception Exception)> Element_GetLevelCountAsync(string itemUri);

	public Task<(NameUnique Result, Exception Exception)> Document_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri);
	public Task<(NameUnique Result, Exception Exception)> Element_ValidateNameForCreateAsync(string webDavName, string parentElementItemUri, int elementFormatId);

	/// <summary>
	/// returnDeleted defaults to false, so by default the lookup does not ask for deleted
	/// documents.
	/// </summary>
	public Task<(HierarchyDocument Result, Exception Exception)> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false);
	public Task<(HierarchyElement Result, Exception Exception)> Element_GetAsync(string itemUri);
	public Task<(ElementFormat Result, Exception Exception)> ElementFormat_GetByIdAsync(int ownerFormatId);

	public Task<(string, Exception)> Document_MoveAsync(HierarchyDocument sourceDocument, string targetItemUri);
	public Task<(string, Exception)> Document_CopyAsync(HierarchyDocument sourceDocument, string targetItemUri);
	public Task<(string, Exception)> Element_MoveAsync(HierarchyElement sourceFolder, HierarchyElement targetFolder);

	/// <summary>
	/// Obsolete only as a warning; AuthorizeForTransfer adds a TransferType.
	/// </summary>
	[Obsolete("Replaced by see AuthorizeForTransfer(string, string, TransferType)")]
	public Task<(List<AuthorizeForTransferResult>, Exception)> Element_AuthorizeForMove(string sourceUri, string targetUri);
	public Task<(List<AuthorizeForTransferResult>, Exception)> AuthorizeForTransfer(string sourceUri, string targetUri, TransferType transferType);
}
