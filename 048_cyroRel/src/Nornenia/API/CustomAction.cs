// Added for the build: Nornenia.API principal and custom-action contracts that 048 (PrincipalSearchResult,
// CustomActionList, IGrpcApiAuthenticated) uses but no part declares. Members follow the WCF data
// contracts of the same names in 059 (namespace http://schemas.datacontract.org/2004/07/Nornenia.API).
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract] public enum PrincipalSource { [EnumMember] NotSet = 0, [EnumMember] cyroRel = 1, [EnumMember] AD = 2, [EnumMember] External = 3 }
    [DataContract] public enum PrincipalType { [EnumMember] NotSet = 0, [EnumMember] User = 1, [EnumMember] Group = 2 }
    [DataContract] public enum UserDeletionState { [EnumMember] Active = 0, [EnumMember] Deleted = 1, [EnumMember] DeletedByAdmin = 2 }
    [DataContract] public enum CustomActionMode { [EnumMember] Link = 0, [EnumMember] ModalLarge = 1, [EnumMember] ModalMedium = 2, [EnumMember] ModalSmall = 3, [EnumMember] JavaScript = 4,
        // 003 AdminViewModel: the mode of a client command action inserted into a menu (no data passed)
        [EnumMember] NoDataRequired = 5 }
    [DataContract]
    public enum CustomActionPage
    {
        [EnumMember] Undefined = -1, [EnumMember] ResultPage = 0, [EnumMember] DocCollection = 1, [EnumMember] ContentList = 2,
        [EnumMember] UserTaskForm = 3, [EnumMember] TaskList = 4, [EnumMember] TaskPane = 5, [EnumMember] SearchFormPage = 6,
        [EnumMember] DocCollectionTask = 7, [EnumMember] DocCollectionAU = 8, [EnumMember] DocCollectionVer = 9,
        [EnumMember] OfficeApplication = 10, [EnumMember] AccessControl = 11, [EnumMember] SearchBoxModule = 12,
        [EnumMember] TaskModule = 13, [EnumMember] Desk = 14, [EnumMember] SearchResult = 15, [EnumMember] JumpList = 16,
        [EnumMember] WinClient = 100
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    [ProtoInclude(100, typeof(UserDetails)), ProtoInclude(200, typeof(GroupDetails))]
    [KnownType(typeof(UserDetails)), KnownType(typeof(GroupDetails))]
    public class PrincipalInfo
    {
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public string Name { get; set; }
        [DataMember, ProtoMember(3)] public string DisplayName { get; set; }
        [DataMember, ProtoMember(4)] public string LogonName { get; set; }
        [DataMember, ProtoMember(5)] public bool Hidden { get; set; }
        [DataMember, ProtoMember(6)] public UserDeletionState Deleted { get; set; }
        [DataMember, ProtoMember(7)] public PrincipalSource PrincipalSource { get; set; }
        [DataMember, ProtoMember(8)] public PrincipalType PrincipalType { get; set; }
        [DataMember, ProtoMember(9)] public int? TenantId { get; set; }

        public override string ToString() => $"{GetType().Name}: Id='{Id}', Name='{Name}', DisplayName='{DisplayName}'";
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class UserLocalLoginInfo
    {
        [DataMember, ProtoMember(1)] public int UserId { get; set; }
        [DataMember, ProtoMember(2)] public int AccessFailedCount { get; set; }
        [DataMember, ProtoMember(3)] public DateTime CreationDate { get; set; }
        [DataMember, ProtoMember(4)] public int CreatorId { get; set; }
        [DataMember, ProtoMember(5)] public bool EmailConfirmed { get; set; }
        [DataMember, ProtoMember(6)] public bool LockoutEnabled { get; set; }
        [DataMember, ProtoMember(7)] public DateTime LockoutEnd { get; set; }
        [DataMember, ProtoMember(8)] public string LoginToken { get; set; }
        [DataMember, ProtoMember(9)] public string PasswordHash { get; set; }
        [DataMember, ProtoMember(10)] public string SecurityStamp { get; set; }
        [DataMember, ProtoMember(11)] public bool TwoFactorEnabled { get; set; }
        [DataMember, ProtoMember(12)] public string TwoFactorKey { get; set; }
        [DataMember, ProtoMember(13)] public string TwoFactorRecoveryCodes { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class UserDetails : PrincipalInfo
    {
        [DataMember, ProtoMember(1)] public string FirstName { get; set; }
        [DataMember, ProtoMember(2)] public string LastName { get; set; }
        [DataMember, ProtoMember(3)] public string FullName { get; set; }
        [DataMember, ProtoMember(4)] public string Email { get; set; }
        [DataMember, ProtoMember(5)] public string Description { get; set; }
        [DataMember, ProtoMember(6)] public Guid? Guid { get; set; }
        [DataMember, ProtoMember(7)] public DateTime LastAdUpdate { get; set; }
        [DataMember, ProtoMember(8)] public string LdapPath { get; set; }
        [DataMember, ProtoMember(9)] public string Sid { get; set; }
        [DataMember, ProtoMember(10)] public List<NameValueEx> CustomProperties { get; set; }
        [DataMember, ProtoMember(11)] public UserLocalLoginInfo ExternalInfo { get; set; }
    }

    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class GroupDetails : PrincipalInfo
    {
        [DataMember, ProtoMember(1)] public string GroupName { get; set; }
        [DataMember, ProtoMember(2)] public string Email { get; set; }
        [DataMember, ProtoMember(3)] public string Description { get; set; }
        [DataMember, ProtoMember(4)] public Guid? Guid { get; set; }
        [DataMember, ProtoMember(5)] public string LdapPath { get; set; }
        [DataMember, ProtoMember(6)] public int OwnerUserId { get; set; }
        [DataMember, ProtoMember(7)] public bool Predefined { get; set; }
        [DataMember, ProtoMember(8)] public string Sid { get; set; }
        [DataMember, ProtoMember(9)] public List<NameValueEx> CustomProperties { get; set; }
    }

    [Serializable, DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class CustomAction
    {
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public int Guid { get; set; }
        [DataMember, ProtoMember(3)] public string Title { get; set; }
        [DataMember, ProtoMember(4)] public string Link { get; set; }
        [DataMember, ProtoMember(5)] public string Icon { get; set; }
        [DataMember, ProtoMember(6)] public string Condition { get; set; }
        [DataMember, ProtoMember(7)] public string ComponentID { get; set; }
        [DataMember, ProtoMember(8)] public string Html_id { get; set; }
        [DataMember, ProtoMember(9)] public CustomActionMode Mode { get; set; }
        [DataMember, ProtoMember(10)] public CustomActionPage Page { get; set; }
        [DataMember, ProtoMember(11)] public string Pagelet { get; set; }
        [DataMember, ProtoMember(12)] public bool Predefined { get; set; }
        [DataMember, ProtoMember(13)] public bool Visible { get; set; }
        [DataMember, ProtoMember(14)] public bool AclEnabled { get; set; }
        [DataMember, ProtoMember(15)] public int AclId { get; set; }
        [DataMember, ProtoMember(16)] public string AclName { get; set; }
        [DataMember, ProtoMember(17)] public int DepartmentId { get; set; }
        [DataMember, ProtoMember(18)] public bool OnlyForTBButton { get; set; }
        [DataMember, ProtoMember(19)] public bool ShowAsButton { get; set; }
        [DataMember, ProtoMember(20)] public short MenuItemOrder { get; set; }
        [DataMember, ProtoMember(21)] public short TbButtonOrder { get; set; }
        [DataMember, ProtoMember(22)] public int TenantId { get; set; }

        public override string ToString() => $"CustomAction: Id='{Id}', Title='{Title}', Page='{Page}'";
    }
}
