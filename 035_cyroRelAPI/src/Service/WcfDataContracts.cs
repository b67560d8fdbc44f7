/*
 * Declares the data contracts the client exchanges with the remote services, as classes and enums
 * whose DataContract Name and Namespace fix the XML names on the wire, not their C# names.
 * NameValue1 therefore travels as NameValue, and the two dotted enum names keep their dots. Most
 * classes here carry only an ExtensionData member and no typed fields of their own in this file,
 * while the few with Id, Name and similar members are the ones callers read directly. Operation
 * adds a member spelled value in lower case, and because no Name is given, that spelling is also
 * its wire name. Enums travel by member name, and every member here is marked EnumMember.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace cyroRel.API.Service
{
    [DataContract(Name = "AURepository", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class AURepository { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "DocumentRepository", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class DocumentRepository { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "FolderRepository", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class FolderRepository { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "GsrRepository", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class GsrRepository { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "AccessControlList", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class AccessControlList { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "DefaultArchiveUnitInfo", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class DefaultArchiveUnitInfo { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "FolderResult", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class FolderResult { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "ItemResult", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class ItemResult { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "TableDetails", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class TableDetails { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "Tenant", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class Tenant { [DataMember] public ExtensionDataObject ExtensionData { get; set; } [DataMember] public int Id { get; set; } [DataMember] public string Name { get; set; } } // AdminGetTenants rows: 003 AdminViewModel lists the tenants by id and name

    [DataContract(Name = "StorageSchemeInfo", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class StorageSchemeInfo { [DataMember] public ExtensionDataObject ExtensionData { get; set; } [DataMember] public int Id { get; set; } [DataMember] public string Name { get; set; } [DataMember] public string Description { get; set; } } // the same members as cyroRel.Archive_copy.API.StorageSchemeInfo

    [DataContract(Name = "RepositoryDTO", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class RepositoryDTO { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "ColumnValue", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class ColumnValue { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "DocumentInfo", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class DocumentInfo { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "NorneniaResultTable", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class NorneniaResultTable { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }
    [DataContract(Name = "Delivery", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class Delivery { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "EmailRecipient", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class EmailRecipient { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "Recipient", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class Recipient { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "RecipientById", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class RecipientById { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "FixInterval", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class FixInterval { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "Interval", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class Interval { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "IntervalDB", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class IntervalDB { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "Report", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class Report { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "User", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public partial class User { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }
    [DataContract(Name = "AdSyncJobSettings", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public partial class AdSyncJobSettings { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "LogEntry", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public partial class LogEntry { [DataMember] public ExtensionDataObject ExtensionData { get; set; } }

    [DataContract(Name = "SearchParam", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive")]
    public partial class SearchParam { [DataMember] public string Name { get; set; } [DataMember] public string Value { get; set; } [DataMember] public SearchOperator Operator { get; set; } }


    [DataContract(Name = "NameValue", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.DB")]
    public partial class NameValue1 { [DataMember] public string Name { get; set; } [DataMember] public object Value { get; set; } }

    [DataContract(Name = "LocalizationValue", Namespace = "http://schemas.datacontract.org/2004/07/wpcommon")]
    public partial class LocalizationValue { [DataMember] public string Key { get; set; } [DataMember] public string Value { get; set; } [DataMember] public string Language { get; set; } [DataMember] public string Area { get; set; } [DataMember] public int Id { get; set; } } // 066 ExportImport keys a format's localizations by their numeric id

    [DataContract(Name = "UserInfo", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class UserInfo { [DataMember] public int Id { get; set; } [DataMember] public string Name { get; set; } [DataMember] public string DisplayName { get; set; } [DataMember] public string FullName { get; set; } [DataMember] public string Email { get; set; } [DataMember] public int TenantId { get; set; } }

    [DataContract(Name = "GroupInfo", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public partial class GroupInfo { [DataMember] public int Id { get; set; } [DataMember] public string Name { get; set; } [DataMember] public string DisplayName { get; set; } [DataMember] public string Description { get; set; } [DataMember] public string Email { get; set; } [DataMember] public int TenantId { get; set; } }

    [DataContract(Name = "LookupRepository", Namespace = "http://schemas.datacontract.org/2004/07/HierarchyCommon")]
    public partial class LookupRepository { [DataMember] public int RepositoryId { get; set; } [DataMember] public string RepositoryName { get; set; } [DataMember] public string RepositoryDesc { get; set; } [DataMember] public string Owner { get; set; } [DataMember] public int TenantId { get; set; } [DataMember] public string TableName { get; set; } [DataMember] public bool IsView { get; set; } } // member names as src/HierarchyProviderInternal.cs uses them; the purge lookups are views over a table (TableName, IsView)

    /// <summary>
    /// No explicit numbers, so Pending is 0, Enabled 1 and Disabled 2; a ComponentStatus field that
    /// is never assigned holds 0 and is read and sent as Pending.
    /// </summary>
    [DataContract(Name = "ComponentStatus", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia")]
    public enum ComponentStatus { [EnumMember] Pending, [EnumMember] Enabled, [EnumMember] Disabled }

    /// <summary>
    /// Any is 0, so an unset Product field means Any; the serializer writes the member name, so
    /// Automatic goes out as the text Automatic, not the number 3.
    /// </summary>
    [DataContract(Name = "Product", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public enum Product { [EnumMember] Any = 0, [EnumMember] NorneniaStorage = 1, [EnumMember] NorneniaForNotes = 2, [EnumMember] Automatic = 3 }

    /// <summary>
    /// Unknown is the 0 member, so a JobStatus left at its default serializes as Unknown instead of
    /// failing.
    /// </summary>
    [DataContract(Name = "JobStatus", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public enum JobStatus { [EnumMember] Unknown = 0, [EnumMember] Off = 1, [EnumMember] Scheduled = 2, [EnumMember] Working = 3 }

    /// <summary>
    /// JobType has no member for 0, so default(JobType) is an unnamed value; the data contract
    /// serializer refuses to write enum values that match no member, so any JobType sent must be
    /// Generic or Delete.
    /// </summary>
    [DataContract(Name = "JobType", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public enum JobType { [EnumMember] Generic = 1, [EnumMember] Delete = 2 }

    /// <summary>
    /// Low is the 0 member, so a Priority left unset goes out as Low, not Normal.
    /// </summary>
    [DataContract(Name = "Priority", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public enum Priority { [EnumMember] Low = 0, [EnumMember] Normal = 1, [EnumMember] High = 2 }

    /// <summary>
    /// To is 0, so an AddressType left unset is sent as To; Cc and Bcc only appear when chosen
    /// explicitly.
    /// </summary>
    [DataContract(Name = "AddressType", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public enum AddressType { [EnumMember] To = 0, [EnumMember] Cc = 1, [EnumMember] Bcc = 2 }

    /// <summary>
    /// Text is 0, so an unset MessageFormat is Text; Html has to be assigned.
    /// </summary>
    [DataContract(Name = "MessageFormat", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia4.Notification")]
    public enum MessageFormat { [EnumMember] Text = 0, [EnumMember] Html = 1 }

    /// <summary>
    /// Ok is 0, so a VerifyLevelCountStatus that was never filled in reads as Ok and cannot be told
    /// apart from a real Ok result.
    /// </summary>
    [DataContract(Name = "VerifyLevelCountStatus", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum VerifyLevelCountStatus { [EnumMember] Ok = 0, [EnumMember] Missing = 1, [EnumMember] Mismatch = 2 }

    /// <summary>
    /// NotSet takes 0, so an unassigned PrincipalType stays distinguishable from User and Group,
    /// unlike the enums above whose 0 member is a real choice.
    /// </summary>
    [DataContract(Name = "PrincipalType", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum PrincipalType { [EnumMember] NotSet = 0, [EnumMember] User = 1, [EnumMember] Group = 2 }

    /// <summary>
    /// Active is the 0 member, so an unset UserDeletionState reads as Active; Deleted and
    /// DeletedByAdmin come only from values set explicitly.
    /// </summary>
    [DataContract(Name = "UserDeletionState", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API")]
    public enum UserDeletionState { [EnumMember] Active = 0, [EnumMember] Deleted = 1, [EnumMember] DeletedByAdmin = 2 }

    /// <summary>
    /// User is 0 and so the default; this contract sits in its own schema namespace, apart from the
    /// Nornenia.API enums above, and must keep that namespace to match the service.
    /// </summary>
    [DataContract(Name = "UserType", Namespace = "http://schemas.datacontract.org/2004/07/workplace.AccessControlCommon")]
    // WindowsGroup..Anonymous: named by 004's callers (group source, special accounts); the data contract carries enum members by name, so the numbers are local.
    public enum UserType { [EnumMember] User = 0, [EnumMember] Group = 1, [EnumMember] WindowsGroup = 2, [EnumMember] NorneniaGroup = 3, [EnumMember] Supersymbolic = 4, [EnumMember] Admin = 5, [EnumMember] Anonymous = 6,
        // 003 AddReminder: groups of this type are left out of the reminder receivers
        [EnumMember] AlwaysAllowedGroup = 7 }

    /// <summary>
    /// A local enum under the System.ComponentModel schema namespace, yet a separate C# type from
    /// System.ComponentModel.ListSortDirection, so moving values between the two needs a cast or a
    /// match by name; Ascending is 0 and the default.
    /// </summary>
    [DataContract(Name = "ListSortDirection", Namespace = "http://schemas.datacontract.org/2004/07/System.ComponentModel")]
    public enum ListSortDirection { [EnumMember] Ascending = 0, [EnumMember] Descending = 1 }
}

namespace cyroRel.API.UnifyWcfService
{
    [DataContract(Name = "Operation", Namespace = "http://schemas.datacontract.org/2004/07/Microsoft.AspNetCore.JsonPatch.Operations")]
    public partial class Operation : OperationBase { [DataMember] public object value { get; set; } }

    /// <summary>
    /// The C# name drops the dot, but Name keeps ConfigurationFileManager.LoadingStateValue, which
    /// is what the service matches; NotLoaded is 0, so an unset state reads as not loaded.
    /// </summary>
    [DataContract(Name = "ConfigurationFileManager.LoadingStateValue", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Unify.Common")]
    public enum ConfigurationFileManagerLoadingStateValue { [EnumMember] NotLoaded = 0, [EnumMember] Loading = 1, [EnumMember] Loaded = 2, [EnumMember] Failed = 3 }

    /// <summary>
    /// A separate type from System.Data.DbType even though its schema namespace is System.Data, so
    /// converting between them takes an explicit cast or a match by name; since members travel by
    /// name, only the names have to agree with the service.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DbType", Namespace="http://schemas.datacontract.org/2004/07/System.Data")]
    public enum DbType : int {
        
        /// <summary>
        /// AnsiString is 0 and therefore the value of any DbType field left at its default.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnsiString = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Binary = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Byte = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Boolean = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Currency = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Date = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTime = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Decimal = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Double = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Guid = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int16 = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int32 = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Int64 = 12,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Object = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SByte = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Single = 15,
        
        /// <summary>
        /// String is 16, while the nearest text member of DBAccessFieldType, VARCHAR, is 4, so the
        /// two enums' numbers do not line up even for their string kinds.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        String = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Time = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UInt16 = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UInt32 = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        UInt64 = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VarNumeric = 21,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        AnsiStringFixedLength = 22,
        
        /// <summary>
        /// StringFixedLength at 23 ends the unbroken run from 0 to 23; the next member jumps to 25.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        StringFixedLength = 23,
        
        /// <summary>
        /// No member holds 24, so (DbType)24 is an unnamed value that the serializer refuses to
        /// write; the gap costs nothing on the wire because only names are sent.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        Xml = 25,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTime2 = 26,
        
        /// <summary>
        /// DateTimeOffset, 27, is the highest member; a member name from the service that is not in
        /// this list fails deserialization instead of mapping to some number.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DateTimeOffset = 27,
    }

    /// <summary>
    /// The Name DBAccess.FieldType keeps the dot that the C# name drops. The members are upper
    /// case, and since enums go by member name, those exact spellings are what the service sees, so
    /// renaming one to C# style would break the exchange.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DBAccess.FieldType", Namespace="http://schemas.datacontract.org/2004/07/Nornenia.DB")]
    public enum DBAccessFieldType : int {
        
        /// <summary>
        /// INTEGER is 0, the default for an unset field; the values then run without gaps from 0 to
        /// 23.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTEGER = 0,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGINT = 1,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        FLOAT = 2,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BOOLEAN = 3,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VARCHAR = 4,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGVARCHAR = 5,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CHAR = 6,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DATE = 7,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLDATE = 8,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        TEXT = 9,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLINT = 10,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        CURSOR = 11,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        VARBINARY = 12,
        
        /// <summary>
        /// INTEGER_IDENTITY through NUMERIC_IDENTITY are members of their own, with no flag or
        /// offset tying them to INTEGER, LONGINT or SMALLINT, so a check covering integer kinds has
        /// to name both forms.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        INTEGER_IDENTITY = 13,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        LONGINT_IDENTITY = 14,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        SMALLINT_IDENTITY = 15,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NUMERIC_IDENTITY = 16,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        BLOB = 17,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        DECIMAL = 18,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NVARCHAR = 19,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NTEXT = 20,
        
        [System.Runtime.Serialization.EnumMemberAttribute()]
        NCHAR = 21,
        
        /// <summary>
        /// GUID is 22 here, while Guid in DbType is 9, so the similar names do not share a number.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        GUID = 22,
        
        /// <summary>
        /// XML is 23 here, but Xml is 25 in DbType, and DbType 23 is StringFixedLength, so casting
        /// one enum to the other by number yields the wrong member.
        /// </summary>
        [System.Runtime.Serialization.EnumMemberAttribute()]
        XML = 23,
    }
}
