/*
 * Declares combinable data-contract rights. Folder rights use bits 0x1 to 0x200 and document
 * rights use 0x8000 to 0x800000, which leaves 0x400 to 0x4000 unused.
 */
using System;
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common;

[DataContract]
[Flags]
public enum ItemAllowedRights
{
	/// <summary>
	/// NoAccess is zero, so HasFlag(NoAccess) is true for every value; compare with equality to
	/// detect it.
	/// </summary>
	[EnumMember]
	NoAccess = 0,
	[EnumMember]
	FolderRead = 1,
	[EnumMember]
	FolderCreate = 2,
	[EnumMember]
	FolderModify = 4,
	[EnumMember]
	FolderDelete = 8,
	[EnumMember]
	FolderShare = 0x10,
	[EnumMember]
	FolderChangePermissions = 0x20,
	[EnumMember]
	FolderEditReminder = 0x40,
	[EnumMember]
	FolderStartWorkflow = 0x80,
	[EnumMember]
	FolderChangeFormat = 0x100,
	[EnumMember]
	FolderCreateExternalUser = 0x200,
	/// <summary>
	/// As an example, FolderRead | DocumentRead is 0x8001, which is 32769.
	/// </summary>
	[EnumMember]
	DocumentRead = 0x8000,
	[EnumMember]
	DocumentCreate = 0x10000,
	[EnumMember]
	DocumentModify = 0x20000,
	[EnumMember]
	DocumentDelete = 0x40000,
	[EnumMember]
	DocumentShare = 0x80000,
	[EnumMember]
	DocumentChangePermissions = 0x100000,
	[EnumMember]
	DocumentEditReminder = 0x200000,
	[EnumMember]
	DocumentStartWorkflow = 0x400000,
	[EnumMember]
	DocumentSendByEmail = 0x800000
}
