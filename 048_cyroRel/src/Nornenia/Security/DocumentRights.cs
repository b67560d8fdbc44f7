using System;
using System.Runtime.Serialization;

namespace Nornenia.Security;

/// <summary>
/// Each right is one bit, and rights combine with bitwise OR. FullAccess sets all 32 bits, so it
/// also covers bits that have no named right yet.
/// </summary>
[DataContract(Name = "DocumentRights", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
[Flags]
public enum DocumentRights : uint
{
	[EnumMember]
	DeleteAllowed = 1u,
	[EnumMember]
	ModifyAllowed = 2u,
	[EnumMember]
	ModifyAnnotation = 4u,
	[EnumMember]
	PrintAllowed = 8u,
	[EnumMember]
	SaveIsAllowed = 0x10u,
	[EnumMember]
	SendByEmailIsAllowed = 0x20u,
	[EnumMember]
	ViewContents = 0x40u,
	[EnumMember]
	ViewAnnotation = 0x80u,
	[EnumMember]
	OcrAllowed = 0x100u,
	[EnumMember]
	ViewPdf = 0x200u,
	[EnumMember]
	ViewTiff = 0x400u,
	[EnumMember]
	Create = 0x800u,
	[EnumMember]
	Read = 0x1000u,
	[EnumMember]
	ChangePermission = 0x2000u,
	[EnumMember]
	CopyIsAllowed = 0x4000u,
	[EnumMember]
	CutIsAllowed = 0x8000u,
	[EnumMember]
	StartWorkflow = 0x10000u,
	[EnumMember]
	SetReminder = 0x20000u,
	[EnumMember]
	Share = 0x40000u,
	/// <summary>
	/// Zero means no bit is set, so a HasFlag(NoAccess) test is always true; test for equality with
	/// NoAccess instead.
	/// </summary>
	[EnumMember]
	NoAccess = 0u,
	[EnumMember]
	FullAccess = uint.MaxValue,
	// rights cyroRel.Forms checks (in DocumentActivate, DocumentAddFavorite, DocumentEditAttributes, DocumentHistory, DocumentLock, DocumentSaveAs, DocumentSecurity, ElementTreeViewModel, ItemSendAsEmail(Link)CommandActionPlugin, LockListViewModel, ReminderItemControl, UserOrGroupShareInfoVisual).
	// The bits 0x100000, 0x200000, 0x800000, 0x4000000, 0x8000000 are free.
	[EnumMember]
	Export = 0x80000u,
	[EnumMember]
	DownloadFile = 0x400000u,
	[EnumMember]
	ShowHistory = 0x1000000u,
	[EnumMember]
	IsReadOnly = 0x2000000u,
	[EnumMember]
	ShowDetails = 0x10000000u,
	[EnumMember]
	Lock = 0x20000000u,
	[EnumMember]
	OpenMyElement = 0x40000000u,
	[EnumMember]
	Admin = 0x80000000u,
	// members cyroRel.Web.EnterpriseServices (065) names (ResultFlagsContextProvider: the document
	// freeze/unfreeze result actions); no right of any part is a freeze right, so they take bits freed above
	[EnumMember]
	Freeze = 0x100000u,
	[EnumMember]
	UnFreeze = 0x200000u,
	// member cyroRel.Web.EnterpriseServices (065) names (ShareExtensions.ToShareAccessControlListTypeArray:
	// with DeleteAllowed the minimum to share a document); no right of any part is the same, so it takes a bit freed above
	[EnumMember]
	CreateInherited = 0x4000000u,
}
