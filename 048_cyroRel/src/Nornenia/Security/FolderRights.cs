using System;
using System.Runtime.Serialization;

namespace Nornenia.Security;

/// <summary>
/// Folder bits are numbered apart from DocumentRights, so Create here is 4 and Create there is
/// 0x800. Cast between the two enums only through an explicit mapping.
/// </summary>
[DataContract(Name = "FolderRights", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
[Flags]
public enum FolderRights : uint
{
	[EnumMember]
	Delete = 1u,
	[EnumMember]
	Modify = 2u,
	[EnumMember]
	Create = 4u,
	[EnumMember]
	Read = 8u,
	[EnumMember]
	ChangePermissions = 0x10u,
	[EnumMember]
	Export = 0x20u,
	[EnumMember]
	ChangeFormat = 0x40u,
	[EnumMember]
	SetReminder = 0x80u,
	[EnumMember]
	Share = 0x100u,
	[EnumMember]
	StartWorkflow = 0x200u,
	[EnumMember]
	CreateExternalUser = 0x400u,
	[EnumMember]
	NoAccess = 0u,
	/// <summary>
	/// All 32 bits are set, so later rights are granted automatically to anyone who holds
	/// FullAccess.
	/// </summary>
	[EnumMember]
	FullAccess = uint.MaxValue,
	// members cyroRel.Forms (003) names (ClassificationDefaultElementViewModel, FieldSelectionViewModel, FolderNewQuick, FolderPasteAsLink, FolderStartWFQuick, ItemPurgeRequestAdd, LayoutSave, ReminderItemControl.xaml)
	[EnumMember]
	ClassificationEdit = 0x1000u,
	[EnumMember]
	Save = 0x2000u,
	[EnumMember]
	List = 0x4000u,
	[EnumMember]
	CreateFile = 0x20000u,
	[EnumMember]
	FolderRightLSSecureLinkTo = 0x80000u,
	[EnumMember]
	SubFolders = 0x100000u,
	[EnumMember]
	GrantWriteOnFolder = 0x400000u,
	[EnumMember]
	GrantDeleteOnFolder = 0x800000u,
	[EnumMember]
	Admin = 0x1000000u,
	// member cyroRel.Web.EnterpriseServices (065) names (SidebarItemService); a free bit
	[EnumMember]
	HasDeletedAccess = 0x2000000u,
	// member cyroRel.Web.EnterpriseServices (065) names (ResultFlagsContextProvider: folder-item
	// freeze/unfreeze result actions); a free bit
	[EnumMember]
	Freeze = 0x4000000u,
	// members cyroRel.Web.EnterpriseServices (065) names (ShareExtensions.ToShareAccessControlListTypeArray:
	// the minimum to share a folder); free bits
	[EnumMember]
	CreateLinkedDocumentsWithoutInherit = 0x8000000u,
	[EnumMember]
	DeleteDocument = 0x10000000u,
}
