// Added for the build: Nornenia.Unify.Common model types that the callers across the repo use and no
// part declares (Reminder, ItemLink, MessageRecipientById, share infos, Layout, MailBoxDocument, ...).
// Members are the ones the callers read and write; the wire attributes follow 048's model classes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class ItemLink
    {
        [DataMember] public ItemURI Source { get; set; }
        [DataMember] public ItemURI Target { get; set; }
        [DataMember] public ItemURI LinkItemUri { get; set; }
        [DataMember, ProtoMember(4)] public ItemLinkType LinkType { get; set; }
        [DataMember, ProtoMember(5)] public string Description { get; set; }

        // ItemURI is no ProtoContract: protobuf carries the three URIs as their text.
        [ProtoMember(1), IgnoreDataMember] private string SourceText { get => Source?.ToString(); set => Source = string.IsNullOrEmpty(value) ? null : new ItemURI(value); }
        [ProtoMember(2), IgnoreDataMember] private string TargetText { get => Target?.ToString(); set => Target = string.IsNullOrEmpty(value) ? null : new ItemURI(value); }
        [ProtoMember(3), IgnoreDataMember] private string LinkItemUriText { get => LinkItemUri?.ToString(); set => LinkItemUri = string.IsNullOrEmpty(value) ? null : new ItemURI(value); }

        public override string ToString() => $"ItemLink: Source='{Source.ToStringEx()}', Target='{Target.ToStringEx()}', LinkItemUri='{LinkItemUri.ToStringEx()}', LinkType='{LinkType}'";

        /// <summary>003 DocumentOpenWFReport: the eid of the linked target (null when the target is no document).</summary>
        public string TargetEid => Target?.TextEid;

        /// <summary>003/046/066: the uri of a document shown as a shortcut inside an element: the element's uri with the
        /// document as its eidLink (ItemURI.LinkDocEntry: linkId_hierarchyId_path_eid; linkId 0 = no link table entry).</summary>
        public static ItemURI CreateLinkItemUriForShortcut(ItemURI elementUri, ItemURI documentUri, int linkId = 0)
        {
            var shortcut = elementUri.Clone();
            shortcut.EidLink = new ItemURI.LinkDocEntry(documentUri, linkId);
            return shortcut;
        }
    }

    /// <summary>A user or group addressed by id (recipients, template owners and target users).</summary>
    [Serializable, ProtoContract, DataContract]
    public class MessageRecipientById : IEquatable<MessageRecipientById>
    {
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public RecipientType Type { get; set; }

        public MessageRecipientById() { }
        public MessageRecipientById(int id, RecipientType type) { Id = id; Type = type; }

        public bool Equals(MessageRecipientById other) => other is not null && Id == other.Id && Type == other.Type;
        public override bool Equals(object obj) => Equals(obj as MessageRecipientById);
        public override int GetHashCode() => Id.GetHashCode() ^ Type.GetHashCode();
        public override string ToString() => $"MessageRecipientById: Id='{Id}', Type='{Type}'";
    }

    [ProtoContract, DataContract]
    public class Reminder
    {
        [Flags]
        public enum FillOptions { None = 0, FillUser = 1, FillBreadcrumb = 2, FillItemName = 4, All = FillUser | FillBreadcrumb | FillItemName }

        public enum CustomFilter { None = 0, OnlyWithCustomAction = 1, OnlyWithoutCustomAction = 2 }

        public enum CustomActionState
        {
            None = 0, Triggered, Running, Suspended, Succeeded, Completed, Failed, Error, Expired,
            ActionNotFound, ActionContractMismatch, INVALID, FAILED, ABORTED
        }

        [DataMember, ProtoMember(1)] public int? ReminderID { get; set; }
        [DataMember, ProtoMember(2)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(3)] public DateTime ReminderDate { get; set; }
        [DataMember, ProtoMember(4)] public ReminderPriority Priority { get; set; }
        [DataMember, ProtoMember(5)] public string Reason { get; set; }
        [DataMember, ProtoMember(6)] public bool IsCheckedMail { get; set; }
        [DataMember, ProtoMember(7)] public bool IsCheckedCalendar { get; set; }
        [DataMember, ProtoMember(8)] public bool IsCheckedTask { get; set; }
        [DataMember, ProtoMember(9)] public string NotificationMessageID { get; set; }
        [DataMember, ProtoMember(10)] public DateTime CreationDate { get; set; }
        [DataMember, ProtoMember(11)] public DateTime LastModifiedDate { get; set; }
        [DataMember, ProtoMember(12)] public int CreatorID { get; set; }
        [DataMember, ProtoMember(13)] public string CreatorUserDisplayName { get; set; }
        [DataMember, ProtoMember(14)] public int? LastModifiedUserId { get; set; }
        [DataMember, ProtoMember(15)] public string LastModifiedUserDisplayName { get; set; }
        [DataMember, ProtoMember(16)] public int? RecipientUserId { get; set; }
        [DataMember, ProtoMember(17)] public int? RecipientGroupId { get; set; }
        [DataMember, ProtoMember(18)] public string RecipientDisplayName { get; set; }
        [DataMember, ProtoMember(19)] public string Breadcrumb { get; set; }
        [DataMember, ProtoMember(20)] public string ItemName { get; set; }
        [DataMember, ProtoMember(21)] public string OutlookCalendarEntryID { get; set; }
        [DataMember, ProtoMember(22)] public string OutlookTaskID { get; set; }
        [DataMember, ProtoMember(23)] public string ActionId { get; set; }
        [DataMember, ProtoMember(24)] public string ActionDisplayName { get; set; }
        [DataMember, ProtoMember(25)] public CustomActionState ActionState { get; set; }
        [DataMember, ProtoMember(26)] public DateTime? ActionExecutedDate { get; set; }
        [DataMember, ProtoMember(27)] public string ActionError { get; set; }
        [DataMember, ProtoMember(28)] public bool ActiveForCurrentUser { get; set; }

        /// <summary>Same value as ItemUri (older callers spell it ItemURI).</summary>
        [IgnoreDataMember]
        public string ItemURI { get => ItemUri; set => ItemUri = value; }

        public Reminder Clone() => (Reminder)MemberwiseClone();

        public override string ToString() => $"Reminder: ReminderID='{ReminderID}', ItemUri='{ItemUri.ToStringEx()}', ReminderDate='{ReminderDate}', Priority='{Priority}', Reason='{Reason.ToStringEx()}'";
    }

    /// <summary>Share settings of an item; SharedForever marks a share without end.</summary>
    [ProtoContract, DataContract]
    [ProtoInclude(100, typeof(ElementShareInfo)), ProtoInclude(200, typeof(DocumentShareInfo))]
    [KnownType(typeof(ElementShareInfo)), KnownType(typeof(DocumentShareInfo))]
    public class HierarchyItemShareInfo
    {
        public static readonly DateTime SharedForever = new DateTime(9999, 12, 31);

        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public string SharedName { get; set; }
        [DataMember, ProtoMember(3)] public DateTime SharedUntil { get; set; } = SharedForever;
        [DataMember, ProtoMember(4)] public string Breadcrumb { get; set; }
        // set by cyroRel.Web.EnterpriseServices (065) ShareExtensions.ToDocumentShareInfo/ToElementShareInfo (creation time, creating user)
        [DataMember, ProtoMember(5)] public DateTime CreatedOn { get; set; }
        [DataMember, ProtoMember(6)] public int CreatorId { get; set; }

        protected bool BaseEquals(HierarchyItemShareInfo other) =>
            other != null && ItemUri == other.ItemUri && SharedName == other.SharedName && SharedUntil == other.SharedUntil;

        internal static bool DictEquals<TK, TV>(Dictionary<TK, TV> a, Dictionary<TK, TV> b)
        {
            a ??= new Dictionary<TK, TV>(); b ??= new Dictionary<TK, TV>();
            return a.Count == b.Count && a.All(kv => b.TryGetValue(kv.Key, out var v) && EqualityComparer<TV>.Default.Equals(kv.Value, v));
        }
    }

    [ProtoContract, DataContract]
    public class ElementShareInfo : HierarchyItemShareInfo
    {
        [DataMember, ProtoMember(1)] public Dictionary<UnifyUser, ElementAllowedActions> UserPermissions { get; set; } = new Dictionary<UnifyUser, ElementAllowedActions>();
        [DataMember, ProtoMember(2)] public Dictionary<UnifyGroup, ElementAllowedActions> GroupPermissions { get; set; } = new Dictionary<UnifyGroup, ElementAllowedActions>();
        [DataMember, ProtoMember(3)] public Dictionary<Nornenia.API.UserDetails, ElementAllowedActions> UserDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.UserDetails, ElementAllowedActions>();
        [DataMember, ProtoMember(4)] public Dictionary<Nornenia.API.GroupDetails, ElementAllowedActions> GroupDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.GroupDetails, ElementAllowedActions>();

        public bool EqualsTo(ElementShareInfo other) =>
            BaseEquals(other)
            && DictEquals(UserPermissions, other.UserPermissions) && DictEquals(GroupPermissions, other.GroupPermissions)
            && DictEquals(UserDetailsPermissions, other.UserDetailsPermissions) && DictEquals(GroupDetailsPermissions, other.GroupDetailsPermissions);
    }

    [ProtoContract, DataContract]
    public class DocumentShareInfo : HierarchyItemShareInfo
    {
        [DataMember, ProtoMember(1)] public Dictionary<UnifyUser, DocumentAllowedActions> UserPermissions { get; set; } = new Dictionary<UnifyUser, DocumentAllowedActions>();
        [DataMember, ProtoMember(2)] public Dictionary<UnifyGroup, DocumentAllowedActions> GroupPermissions { get; set; } = new Dictionary<UnifyGroup, DocumentAllowedActions>();
        [DataMember, ProtoMember(3)] public Dictionary<Nornenia.API.UserDetails, DocumentAllowedActions> UserDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.UserDetails, DocumentAllowedActions>();
        [DataMember, ProtoMember(4)] public Dictionary<Nornenia.API.GroupDetails, DocumentAllowedActions> GroupDetailsPermissions { get; set; } = new Dictionary<Nornenia.API.GroupDetails, DocumentAllowedActions>();

        public bool EqualsTo(DocumentShareInfo other) =>
            BaseEquals(other)
            && DictEquals(UserPermissions, other.UserPermissions) && DictEquals(GroupPermissions, other.GroupPermissions)
            && DictEquals(UserDetailsPermissions, other.UserDetailsPermissions) && DictEquals(GroupDetailsPermissions, other.GroupDetailsPermissions);
    }

    /// <summary>A stored grid/form layout of a format or user.</summary>
    [ProtoContract, DataContract]
    public class Layout
    {
        [DataMember, ProtoMember(1)] public int TenantId { get; set; }
        [DataMember, ProtoMember(2)] public int HierarchyId { get; set; }
        [DataMember, ProtoMember(3)] public int SiteId { get; set; }
        [DataMember, ProtoMember(4)] public int FormatId { get; set; }
        [DataMember, ProtoMember(5)] public LayoutType Type { get; set; }
        [DataMember, ProtoMember(6)] public int UserId { get; set; }
        [DataMember, ProtoMember(7)] public DateTime Modified { get; set; }
        [DataMember, ProtoMember(8)] public int ModifiedBy { get; set; }
        [DataMember, ProtoMember(9)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(10)] public string Data { get; set; }
    }

    [ProtoContract, DataContract]
    public partial class MailBoxDocument
    {
        [DataMember, ProtoMember(1)] public string ItemURI { get; set; }
        [DataMember, ProtoMember(2)] public string WebDavName { get; set; }
        [DataMember, ProtoMember(3)] public string DocName { get; set; }
        [DataMember, ProtoMember(4)] public DateTime? Mail_ReceivedDate { get; set; }
        [DataMember, ProtoMember(5)] public string Mail_Subject { get; set; }
        [DataMember, ProtoMember(6)] public string Mail_FROM { get; set; }
        [DataMember, ProtoMember(7)] public string Mail_TO { get; set; }
        [DataMember, ProtoMember(8)] public string Mail_CC { get; set; }
        [DataMember, ProtoMember(9)] public string Mail_BCC { get; set; }
        [DataMember, ProtoMember(10)] public int AttachmentCount { get; set; }
        [DataMember, ProtoMember(11)] public int Version { get; set; }
        [DataMember, ProtoMember(12)] public DateTime ModifiedDate { get; set; }
        [DataMember, ProtoMember(13)] public long FileSize { get; set; }
        [DataMember, ProtoMember(14)] public int ArchiveID { get; set; }
        [DataMember, ProtoMember(15)] public ItemStatuses ItemStatus { get; set; }
    }

    public enum HierarchyPropertiesGlobalSiteType
    {
        NotSet = 0,
        GLOBALSITE = 1,
    }

    /// <summary>A global site (top folder shared by a group of owners) with its archive options.</summary>
    [ProtoContract, DataContract]
    public class GlobalSite
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public string ItemUri { get; set; }
        /// <summary>WebDavName of the site the global site is created in.</summary>
        [DataMember, ProtoMember(3)] public string Repository { get; set; }
        [DataMember, ProtoMember(4)] public HierarchyPropertiesGlobalSiteType Site { get; set; }
        [DataMember, ProtoMember(5)] public ServerSettings.ArchiveOptions Options { get; set; }
        [DataMember, ProtoMember(6)] public List<UnifyUser> Users { get; set; } = new List<UnifyUser>();
        [DataMember, ProtoMember(7)] public List<UnifyGroup> Groups { get; set; } = new List<UnifyGroup>();
        [DataMember, ProtoMember(8)] public List<Nornenia.API.UserDetails> UserDetails { get; set; } = new List<Nornenia.API.UserDetails>();
    }

    [ProtoContract, DataContract]
    public class BreadcrumbItem
    {
        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public string Name { get; set; }
        [DataMember, ProtoMember(3)] public bool Deleted { get; set; }
        [DataMember, ProtoMember(4)] public bool AnyParentDeleted { get; set; }
        /// <summary>The name 035's BreadcrumbBuilder reads (the breadcrumb part of the item).</summary>
        [IgnoreDataMember] public string WebDavName { get => Name; set => Name = value; }
    }

    [ProtoContract, DataContract]
    public class ServiceVersion
    {
        [DataMember, ProtoMember(1)] public int Major { get; set; }
        [DataMember, ProtoMember(2)] public int Minor { get; set; }
        [DataMember, ProtoMember(3)] public int Build { get; set; }
        [DataMember, ProtoMember(4)] public int Revision { get; set; }

        public ServiceVersion() { }
        public ServiceVersion(Version version) { Major = version.Major; Minor = version.Minor; Build = Math.Max(version.Build, 0); Revision = Math.Max(version.Revision, 0); }
        public Version ToVersion() => new Version(Major, Minor, Build, Revision);
        public override string ToString() => $"{Major}.{Minor}.{Build}.{Revision}";
    }

    [ProtoContract, DataContract]
    public class Workflow
    {
        [DataMember, ProtoMember(1)] public string Name { get; set; }
        [DataMember, ProtoMember(2)] public string Description { get; set; }
        [DataMember, ProtoMember(3)] public string StartLink { get; set; }
        // Added (issue 5): the workflow's request path (003 WorkflowList/…StartWFQuick, 035 PurgeRequestFinish filter workflows by it).
        [DataMember, ProtoMember(4)] public string FullRequestPath { get; set; }
        // Added (issue 9, session 3): the process start's id and display name (065 AxonIvyWorkflowProvider.GetNewWorkflows).
        [DataMember, ProtoMember(5)] public long Id { get; set; }
        [DataMember, ProtoMember(6)] public string DisplayName { get; set; }

        /// <summary>The start URL of the workflow for an item: StartLink with the item URI appended as query value.</summary>
        public string GetWorkflowStartURL(string itemUri)
        {
            if (string.IsNullOrEmpty(itemUri) || string.IsNullOrEmpty(StartLink))
                return StartLink;
            var separator = StartLink.Contains('?') ? "&" : "?";
            return StartLink + separator + "itemUri=" + Uri.EscapeDataString(itemUri);
        }

        public override string ToString() => $"Workflow: Name='{Name.ToStringEx()}', StartLink='{StartLink.ToStringEx()}'";
    }

    [ProtoContract, DataContract]
    public class ListDocumentVersionsRequest
    {
        [DataMember, ProtoMember(1)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(2)] public int PageSize { get; set; }
        [DataMember, ProtoMember(3)] public string ContinueId { get; set; }
    }

    [ProtoContract, DataContract]
    public class InitProviderResult
    {
        [DataMember, ProtoMember(1)] public UnifyUser User { get; set; }
        [DataMember, ProtoMember(2)] public UnifyUserData UserData { get; set; }
        [DataMember, ProtoMember(3)] public List<MailFieldViewSettings> MailFields { get; set; }
        [DataMember, ProtoMember(4)] public ServiceVersion ServiceVersion { get; set; }
    }

    [ProtoContract, DataContract]
    public class FormField
    {
        public FormField() { }

        /// <summary>A field by name and common name (003 search form wizard / common name selector).</summary>
        public FormField(string fieldName, string fieldCommonName)
        {
            FieldName = fieldName;
            FieldCommonName = fieldCommonName;
        }

        [DataMember, ProtoMember(1)] public string FieldName { get; set; }
        [DataMember, ProtoMember(2)] public string FieldCommonName { get; set; }
        [DataMember, ProtoMember(3)] public List<ElementFormatFieldDescription> FieldDescriptions { get; set; } = new List<ElementFormatFieldDescription>();
    }
}

namespace Nornenia.Unify.Common
{
    /// <summary>An entry of the user's own resources (favorites, recents, shares, subscriptions).</summary>
    [ProtoContract, DataContract]
    public class MyUserResource
    {
        [DataMember, ProtoMember(1)] public string Key { get; set; }
        [DataMember, ProtoMember(2)] public long ID { get; set; }
        [DataMember, ProtoMember(3)] public MyUserResourceItem ResourceItem { get; set; }
        [DataMember, ProtoMember(4)] public MyUserResourceType ResourceType { get; set; }
        [DataMember, ProtoMember(5)] public string ItemUri { get; set; }
        [DataMember, ProtoMember(6)] public string Name { get; set; }
        [DataMember, ProtoMember(7)] public string Description { get; set; }
        [DataMember, ProtoMember(8)] public string Breadcrumb { get; set; }
        [DataMember, ProtoMember(9)] public HierarchySiteType SiteType { get; set; }
        [DataMember, ProtoMember(10)] public DateTime? Date { get; set; }
        [DataMember, ProtoMember(11)] public byte[] Image { get; set; }
        /// <summary>The stored search (JSON) of a search resource.</summary>
        [DataMember, ProtoMember(12)] public string Search { get; set; }
        /// <summary>Hit count of a search resource, when known.</summary>
        [DataMember, ProtoMember(13)] public int? Count { get; set; }

        public override string ToString() => $"MyUserResource: Key='{Key.ToStringEx()}', ResourceItem='{ResourceItem}', ResourceType='{ResourceType}', ItemUri='{ItemUri.ToStringEx()}', Name='{Name.ToStringEx()}'";
    }
}
