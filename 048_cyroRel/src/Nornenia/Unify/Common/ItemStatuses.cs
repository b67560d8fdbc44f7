using System;

namespace Nornenia.Unify.Common;

/// <summary>
/// Each status is one bit, so one item can carry several statuses at once.
/// </summary>
[Flags]
public enum ItemStatuses
{
	Nothing = 0,
	Reminder = 1,
	Share = 2,
	Relation = 4,
	PDF = 8,
	WFReport = 0x10,
	Note = 0x20,
	Link = 0x40,
	MailHasAttachment = 0x80,
	MailReplied = 0x100,
	MailForwarded = 0x200,
	Locked = 0x400,
	Template = 0x800,
	Subscribed = 0x1000,
	CloudSync = 0x2000,
	AnyParentDeleted = 0x4000,
	/// <summary>
	/// The negative masks are int bit patterns with the high bits set. Combine them with AND, since
	/// they are not single statuses.
	/// </summary>
	CopyDocumentMask = -31872,
	MoveDocumentMask = -22540,
	// member 035 (HierarchyProviderExtensions) uses
	Deleted = 0x8000,
	// 046 TemplateChecker: the cached template of the document is up to date
	UpToDate = 0x10000,
	// members cyroRel.Forms (003) names (ClassificationViewModel, DocumentLock, DocumentUnlock, FolderDelete, TreeNodeVisual)
	Unknown = 0x20000,
	ValidateIsLocked = 0x40000,
	ClientHelperIsLockedUpdated = 0x80000,
	CreateSubdocuments = 0x100000,
	DocumentFileChanged = 0x200000,
	ShortLink = 0x400000,
	UserHasCheckedOut = 0x800000,
}
