/*
 * Declares one builder per named transfer outcome, each returning an AuthorizeForTransferResult,
 * and LocalizeMessage to turn a result into text. Overloads split on DocumentRights versus
 * FolderRights, and on document versus element sources. The recursive members chain by type:
 * BuildForRecursive yields a sequence, CollectRecursive turns a sequence into lists of lists, and
 * RemoveDuplicates turns those lists into AuthorizeForTransferResultGroup values. Four
 * single-result builders are obsolete as errors.
 */
using System;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using Nornenia.Security;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Common.ItemOperations;

public interface IAuthorizeForTransferResultBuilder
{
    /// <summary>
    /// message defaults to null, so a generic result can be built without any text.
    /// </summary>
    AuthorizeForTransferResult BuildGeneric(string message = null);
    AuthorizeForTransferResult BuildOperationCanceled();
    AuthorizeForTransferResult BuildSourceIsLinkItself(ItemURI sourceItemURI);
    AuthorizeForTransferResult BuildCanNotFetchElement(ItemURI itemUri, UiItemType itemType);
    AuthorizeForTransferResult BuildCanNotFetchFormat(HierarchyItem item, UiItemType itemType);
    /// <summary>
    /// The list of source field settings is optional and defaults to null.
    /// </summary>
    AuthorizeForTransferResult BuildCanNotMapFormat(HierarchyDocument document, ElementFormat sourceFormat, ElementFormat targetFormat, List<DocumentFieldViewSettings> notMappedSourceFields = null);
    /// <summary>
    /// The two overloads differ only in the source: a document named by EID, or an element named by
    /// ItemURI.
    /// </summary>
    AuthorizeForTransferResult BuildLinkAlreadyExists(ItemURI targetElementItemURI, EID sourceDocumentEID, string sourceDocumentWebDavName);
    AuthorizeForTransferResult BuildLinkAlreadyExists(ItemURI targetElementItemURI, ItemURI sourceElementItemURI, string sourceElementWebDavName);
    AuthorizeForTransferResult BuildChildTypeIsNotAllowed(HierarchyElement parentElement, HierarchyElement childElement);
    AuthorizeForTransferResult BuildSameFolder(ItemURI sourceItemURI, ItemURI targetItemURI);
    AuthorizeForTransferResult BuildHierarchyForMove(ItemURI sourceItemURI, ItemURI targetItemURI, HierarchySiteType? sourceSite, HierarchySiteType? targetSite);
    AuthorizeForTransferResult BuildHierarchyForCopy(ItemURI sourceItemURI, ItemURI targetItemURI, HierarchySiteType? sourceSite, HierarchySiteType? targetSite);
    AuthorizeForTransferResult BuildWrongSite(ItemURI sourceItemURI, ItemURI targetItemURI);
    AuthorizeForTransferResult BuildTargetIsNotChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI);
    AuthorizeForTransferResult BuildSourceIsDirectChildFolder(ItemURI sourceItemURI, ItemURI targetItemURI);
    /// <summary>
    /// Cut security takes DocumentRights for a document source and FolderRights for a folder
    /// source; the paste overloads split the same way.
    /// </summary>
    AuthorizeForTransferResult BuildWrongCutSecurity(ItemURI sourceDocumentItemURI, DocumentRights missingRight);
    AuthorizeForTransferResult BuildWrongCutSecurity(ItemURI sourceFolderItemURI, FolderRights missingRight);
    AuthorizeForTransferResult BuildWrongCopySecurity(ItemURI itemUri, DocumentRights missingRight);
    AuthorizeForTransferResult BuildWrongPasteSecurity(ItemURI targetElementItemURI, DocumentRights missingRight);
    AuthorizeForTransferResult BuildWrongPasteSecurity(ItemURI targetElementItemURI, FolderRights missingRight);
    AuthorizeForTransferResult BuildWebDavNameNotUnique(HierarchyElement sourceElement, NameUnique unique);
    AuthorizeForTransferResult BuildWebDavNameNotUnique(HierarchyDocument sourceDocument, NameUnique unique);
	/// <summary>
	/// All flags are optional. Combinations of tooManyLevels, missingPermissions and deleted cover
	/// what the four obsolete builders below produced, and it returns a sequence rather than one
	/// result.
	/// </summary>
	IEnumerable<AuthorizeForTransferResult> BuildForRecursive(string itemUri, string webDavName = null, bool tooManyLevels = false, bool missingPermissions = false, BreadcrumbDataDeletedValues deleted = BreadcrumbDataDeletedValues.UNKNOWN);

	/// <summary>
	/// Accepts the sequence from BuildForRecursive; its nested list output is the shape
	/// RemoveDuplicates expects.
	/// </summary>
	List<List<AuthorizeForTransferResult>> CollectRecursive(IEnumerable<AuthorizeForTransferResult> results);
    
	List<AuthorizeForTransferResultGroup> RemoveDuplicates(List<List<AuthorizeForTransferResult>> groups);

	/// <summary>
	/// error: true makes any call to this member a compile error rather than a warning.
	/// </summary>
	[Obsolete("Use BuildForRecursive(tooManyLevels: true)", error: true)]
    AuthorizeForTransferResult BuildTooManyLevels(string itemUri, string webDavName = null);

	[Obsolete("Use BuildForRecursive(tooManyLevels: true, deleted: true)", error: true)]
    AuthorizeForTransferResult BuildTooManyLevelsDeleted(string itemUri, string webDavName = null, BreadcrumbDataDeletedValues deleted = BreadcrumbDataDeletedValues.UNKNOWN);

	[Obsolete("Use BuildForRecursive(missingPermissions: true)", error: true)]
	AuthorizeForTransferResult BuildHiddenElements(string itemUri, string webDavName = null);

	[Obsolete("Use BuildForRecursive(missingPermissions: true, deleted: true)", error: true)]
	AuthorizeForTransferResult BuildHiddenAndDeletedElements(string itemUri, string webDavName = null, BreadcrumbDataDeletedValues deleted = BreadcrumbDataDeletedValues.UNKNOWN);

    string LocalizeMessage(AuthorizeForTransferResult result);
}
