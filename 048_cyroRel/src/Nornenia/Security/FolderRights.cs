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
}
