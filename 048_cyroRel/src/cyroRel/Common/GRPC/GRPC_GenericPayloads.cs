/*
 * Declares the request and response message classes exchanged over gRPC, each a plain property bag
 * that protobuf-net serializes through its ProtoContract and ProtoMember attributes. The classes
 * hold no logic and share no state, and most are requests named after one operation whose
 * arguments they bundle, often an item URI string or numeric ids beside a type from the referenced
 * API namespaces. The number in each ProtoMember is the field tag on the wire, so tags are what
 * match a property between sender and receiver. Within a class the tags must stay unique, and
 * renumbering one breaks any peer still using the old layout.
 */
using Nornenia.API;
using Nornenia.Archive.API;
using Nornenia.Unify.Common;
using Nornenia.Security;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;
using System;
using System.Collections.Generic;

namespace cyroRel.Common.GRPC
{
    #region ElementFormats

    /// <summary>
    /// Scopes the lookup by site and hierarchy ids. They are plain ints, and protobuf-net does not
    /// write a zero value by default, so a receiver cannot tell an omitted id from an explicit 0.
    /// </summary>
    [ProtoContract]
    public class ListElementFormatsHierarchyRequest
    {
        [ProtoMember(1)]
        public ElementType Type { get; set; }

        [ProtoMember(2)]
        public int SiteId { get; set; }

        [ProtoMember(3)]
        public int HierarchyId { get; set; }
    }

    /// <summary>
    /// Identifies the scope by a whole HierarchyElement sent as a nested message rather than by
    /// ids. ListAllElementTypes travels beside Type, and nothing in this class decides how the two
    /// combine.
    /// </summary>
    [ProtoContract]
    public class ListElementFormatsForElementRequest
    {
        [ProtoMember(1)]
        public HierarchyElement Element { get; set; }

        [ProtoMember(2)]
        public ElementType Type { get; set; }

        [ProtoMember(3)]
        public bool ListAllElementTypes { get; set; }
    }

    #endregion ElementFormats

    #region ApiElementList
    /// <summary>
    /// Wraps an existing DocListPageRequest under tag 1 instead of copying its fields, then adds
    /// the element format id under tag 2.
    /// </summary>
    [ProtoContract]
    public class ElementListGetPageRequest
    {
        [ProtoMember(1)]
        public DocListPageRequest Request { get; set; }

        [ProtoMember(2)]
        public int ElementFormatId { get; set; }
    }

    /// <summary>
    /// Uses the same wrapping pattern as the page request: the inner schema request is nested under
    /// tag 1 and the format id goes under tag 2.
    /// </summary>
    [ProtoContract]
    public class ElementListGetSchemaRequest
    {
        [ProtoMember(1)]
        public DocListGetSchemaRequest Request { get; set; }

        [ProtoMember(2)]
        public int ElementFormatId { get; set; }
    }
    #endregion ApiElementList

    #region ApiItemLinks
    /// <summary>
    /// Both item URIs are carried as raw strings, and nothing in this class checks their format or
    /// that they differ.
    /// </summary>
    [ProtoContract]
    public class ItemLinkCreateRequest
    {
        [ProtoMember(1)]
        public string SourceItemUri { get; set; }

        [ProtoMember(2)]
        public string TargetItemUri { get; set; }

        [ProtoMember(3)]
        public ItemLinkType LinkType { get; set; }

        [ProtoMember(4)]
        public string Description { get; set; } 
    }

    /// <summary>
    /// ItemType is nullable. A null value is simply not written, so the receiver gets null rather
    /// than the enum's zero member, which keeps "no link type given" distinct from the first enum
    /// value.
    /// </summary>
    [ProtoContract]
    public class ItemLinkGetLinksRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public ItemLinkType? ItemType { get; set; }
    }

    /// <summary>
    /// Has the same source and target pair as the create request, but LinkType is nullable here
    /// while it is a plain enum on create.
    /// </summary>
    [ProtoContract]
    public class ItemLinkDeleteRequest
    { 
        [ProtoMember(1)]
        public string SourceItemUri { get; set; }

        [ProtoMember(2)]
        public string TargetItemUri { get; set; }

        [ProtoMember(3)]
        public ItemLinkType? LinkType { get; set; }
    }
    #endregion ApiItemLinks

    #region ItemApiUserNote

    /// <summary>
    /// Replaced by <see cref="CreateItemNoteRequest"/>
    /// </summary>
    [Obsolete("Replaced by CreateItemNoteRequest, Will be removed 2026.1", true)]
    [ProtoContract]
    public class CreateUserNoteRequest
    {
        /// <summary>
        /// The Obsolete attribute passes true as its error flag, so any remaining reference to this
        /// class is a compile error rather than a warning.
        /// </summary>
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public UserNote UserNote { get; set; }
    }

    /// <summary>
    /// Replaced by <see cref="ListItemNotesRequest"/>
    /// </summary>
    [Obsolete("Replaced by ListItemNotesRequest, Will be removed 2026.1", true)]
    [ProtoContract]
    public class ReadUserNoteRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        /// <summary>
        /// CommentId, PageSize and PageNum are each nullable, so any of them can be left unset
        /// independently; the class supplies no paging defaults of its own.
        /// </summary>
        [ProtoMember(2)]
        public long? CommentId { get; set; }

        [ProtoMember(3)]
        public int? PageSize { get; set; }

        [ProtoMember(4)]
        public int? PageNum { get; set; }
    }

    /// <summary>
    /// replaced by <see cref="ModifyItemNoteRequest"/>
    /// </summary>
    [Obsolete("Replaced by ModifyItemNoteRequest, Will be removed 2026.1", true)]
    [ProtoContract]
    public class ModifyUserNoteRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public UserNote UserNote { get; set; }
    }

    /// <summary>
    /// Pairs the item URI with a note type written with its full cyroRel.Common.Notes name. The
    /// modify request below has an identical shape, so only the message type tells a create from a
    /// modify.
    /// </summary>
    [ProtoContract]
    public class CreateItemNoteRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public cyroRel.Common.Notes.ItemNote ItemNote { get; set; }
    }

    [ProtoContract]
    public class ModifyItemNoteRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public cyroRel.Common.Notes.ItemNote ItemNote { get; set; }
    }

    /// <summary>
    /// CommentId is a non-nullable long here, so an unset id reaches the receiver as 0, unlike the
    /// nullable CommentId of the old read request.
    /// </summary>
    [ProtoContract]
    public class DeleteItemNoteRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public long CommentId { get; set; }
    }
    #endregion ItemApiUserNote

    #region Layout

    /// <summary>
    /// Mode and Layout travel together in one message, and the class places no constraint on which
    /// combinations of the two are valid.
    /// </summary>
    [ProtoContract]
    public class LayoutRequest
    {
        [ProtoMember(1)]
        public LayoutRequestMode Mode { get; set; }

        [ProtoMember(2)]
        public Layout Layout { get; set; }
    }
    #endregion Layout

    #region Lookups
    /// <summary>
    /// Names a master repository and a link repository by id and passes the link value as a string.
    /// LookupOptions is sent as a nested message under tag 4.
    /// </summary>
    [ProtoContract]
    public class LookupGetFilteredMasterLinkRowsRequest
    {
        [ProtoMember(1)]
        public int MasterRepId { get; set; }

        [ProtoMember(2)]
        public int LinkRepId { get; set; }

        [ProtoMember(3)]
        public string LinkRepValue { get; set; }

        [ProtoMember(4)]
        public LookupOptions LookupOptions { get; set; }
    }

    /// <summary>
    /// Values nests a MapValue of string to AnyType inside a ListValue, using the API's own wrapper
    /// types rather than a List of Dictionary.
    /// </summary>
    [ProtoContract]
    public class LookupUpdateMultipleRowsRequest
    {
        [ProtoMember(1)]
        public string ItemUriText { get; set; }

        [ProtoMember(2)]
        public int RepositoryId { get; set; }

        [ProtoMember(3)]
        public ListValue<MapValue<string, AnyType>> Values { get; set; }
    }

    /// <summary>
    /// SeqIds is a List&lt;int&gt;. protobuf-net writes nothing for either a null or an empty list,
    /// so the receiver cannot tell those two cases apart.
    /// </summary>
    [ProtoContract]
    public class LookupDeleteRowsRequest
    {
        [ProtoMember(1)]
        public string ItemUriText { get; set; }

        [ProtoMember(2)]
        public int RepositoryId { get; set; }

        [ProtoMember(3)]
        public List<int> SeqIds { get; set; }
    }

    /// <summary>
    /// Takes LookupOptionsWithFilters rather than the plain LookupOptions used by the master-link
    /// request.
    /// </summary>
    [ProtoContract]
    public class LookupGetRowsFilteredRequest
    {
        [ProtoMember(1)]
        public int RepositoryId { get; set; }

        [ProtoMember(2)]
        public LookupOptionsWithFilters LookupOptions { get; set; }
    }
    #endregion Lookups

    #region Misc
    /// <summary>
    /// Along with WhoAmIResponse below, this is the only request and response pair in the file. The
    /// request carries free-form HelloData, and the response returns WelcomeData together with a
    /// User string.
    /// </summary>
    [ProtoContract]
    public class WhoAmIRequest 
    {
        [ProtoMember(1)]
        public string HelloData { get; set; }
    }

    [ProtoContract]
    public class WhoAmIResponse
    {
        [ProtoMember(1)]
        public string WelcomeData { get; set; }

        [ProtoMember(2)]
        public string User { get; set; }
    }

    /// <summary>
    /// Slim is the only field. Since false is not written, an empty message and one with Slim set
    /// to false are the same on the wire.
    /// </summary>
    [ProtoContract]
    public class BundleInitProviderRequest
    {
        [ProtoMember(1)]
        public bool Slim { get; set; }
    }

    /// <summary>
    /// Carries every input a name check might need, namely the WebDav name, item URI and element
    /// format id, with Mode choosing the kind of check.
    /// </summary>
    [ProtoContract]
    public class ValidateNameRequest
    {
        [ProtoMember(1)]
        public ValidateNameMode Mode { get; set; }

        [ProtoMember(2)]
        public string WebDavName { get; set; }

        [ProtoMember(3)]
        public string ItemUri { get; set; }

        [ProtoMember(4)]
        public int ElementFormatId { get; set; }
    }
    #endregion Misc

    #region MyUser

    /// <summary>
    /// The two lists select resources by item and by type. The include flags default to false when
    /// a caller does not set them.
    /// </summary>
    [ProtoContract]
    public class GetMyUserResourcesRequest
    {
        [ProtoMember(1)]
        public List<MyUserResourceItem> ResourceItems { get; set; }

        [ProtoMember(2)]
        public List<MyUserResourceType> ResourceTypes { get; set; }

        [ProtoMember(3)]
        public bool IncludeImages { get; set; }

        [ProtoMember(4)]
        public bool IncludeSearchCounts { get; set; }
    }   

    #endregion MyUser

    #region Notification

    /// <summary>
    /// Recipients is one string and not a list, while TextItemUris is a list, so any splitting of
    /// the recipient string happens outside this class.
    /// </summary>
    [ProtoContract]
    public class NotificationSendEmailWithAttachmentDocumentRequest
    {
        [ProtoMember(1)]
        public string SenderName { get; set; }

        [ProtoMember(2)]
        public string SenderAddress { get; set; }

        [ProtoMember(3)]
        public string Source { get; set; }

        [ProtoMember(4)]
        public string Recipients { get; set; }

        [ProtoMember(5)]
        public string Title { get; set; }

        [ProtoMember(6)]
        public string Body { get; set; }

        [ProtoMember(7)]
        public List<string> TextItemUris { get; set; }

        [ProtoMember(8)]
        public bool SendPdfExtension { get; set; }
    }
    #endregion Notification

    #region User
    /// <summary>
    /// The C# required modifier makes the compiler insist that code constructing this class with
    /// new sets Key in its initializer. It is a compile-time check only and does not affect
    /// deserialization.
    /// </summary>
    [ProtoContract]
    public class UserSetPublicDataRequest
    {
        [ProtoMember(1)]
        public required string Key { get; set; }

        [ProtoMember(2)]
        public List<byte> UserData { get; set; }
    }

    /// <summary>
    /// Both ids are plain ints, so an unset id arrives as 0.
    /// </summary>
    [ProtoContract]
    public class UserGroup_IsUserInGroupRequest
    {
        [ProtoMember(1)]
        public int UserId { get; set; }

        [ProtoMember(2)]
        public int GroupId { get; set; }
    }

    /// <summary>
    /// The item URI travels with the email so the receiver has a context for the uniqueness check;
    /// this class does no checking itself.
    /// </summary>
    [ProtoContract]
    public class UserIsEmailUniqueForCreateRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public string Email { get; set; }
    }

    /// <summary>
    /// Groups an item URI with the external person's email and display name.
    /// </summary>
    [ProtoContract]
    public class User_AddExternalRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public string Email { get; set; }

        [ProtoMember(3)]
        public string Name { get; set; } 
    }
    #endregion User

    #region Reminders
    /// <summary>
    /// The creator, recipient and date filters are all nullable, so each can be left out.
    /// ItemIncludeSubtree is a plain bool that arrives as false when unset.
    /// </summary>
    [ProtoContract]
    public class GetRemindersRequest
    {
        [ProtoMember(1)]
        public int? CreatorId { get; set; }

        [ProtoMember(2)]
        public int? RecipientUserId { get; set; }

        [ProtoMember(3)]
        public int? RecipientGroupId { get; set; }

        [ProtoMember(4)]
        public DateTime? ReminderDateFrom { get; set; }

        [ProtoMember(5)]
        public string ItemURI { get; set; }

        [ProtoMember(6)]
        public bool ItemIncludeSubtree { get; set; }

        [ProtoMember(7)]
        public Nornenia.Unify.Common.Reminder.FillOptions FillOptions { get; set; }

        [ProtoMember(8)]
        public Nornenia.Unify.Common.Reminder.CustomFilter Filter { get; set; } 
    }

    /// <summary>
    /// Tags 1 to 8 line up with GetRemindersRequest, except that tag 5 holds a list of URIs instead
    /// of a single string.
    /// </summary>
    [ProtoContract]
    public class GetRemindersMultipleItemUriRequest
    {
        [ProtoMember(1)]
        public int? CreatorId { get; set; }

        [ProtoMember(2)]
        public int? RecipientUserId { get; set; }

        [ProtoMember(3)]
        public int? RecipientGroupId { get; set; }

        [ProtoMember(4)]
        public DateTime? ReminderDateFrom { get; set; }

        [ProtoMember(5)]
        public List<string> ItemURIs { get; set; }

        [ProtoMember(6)]
        public bool ItemIncludeSubtree { get; set; }

        [ProtoMember(7)]
        public Nornenia.Unify.Common.Reminder.FillOptions FillOptions { get; set; }

        [ProtoMember(8)]
        public Nornenia.Unify.Common.Reminder.CustomFilter Filter { get; set; }
    }

    /// <summary>
    /// Keeps tags 1 to 6 of GetRemindersRequest but has no fill options or custom filter.
    /// </summary>
    [ProtoContract]
    public class GetRemindersCountRequest
    {
        [ProtoMember(1)]
        public int? CreatorId { get; set; }

        [ProtoMember(2)]
        public int? RecipientUserId { get; set; }

        [ProtoMember(3)]
        public int? RecipientGroupId { get; set; }

        [ProtoMember(4)]
        public DateTime? ReminderDateFrom { get; set; }

        [ProtoMember(5)]
        public string ItemURI { get; set; }

        [ProtoMember(6)]
        public bool ItemIncludeSubtree { get; set; }
    }

    /// <summary>
    /// Takes only an item URI plus fill options and a filter, with none of the creator, recipient
    /// or date filters of the wider reminder queries.
    /// </summary>
    [ProtoContract]
    public class GetRemindersActiveForItemUriRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public Nornenia.Unify.Common.Reminder.FillOptions FillOptions { get; set; }

        [ProtoMember(3)]
        public Nornenia.Unify.Common.Reminder.CustomFilter Filter { get; set; }
    }

    /// <summary>
    /// DeleteDependentObjects defaults to false when unset.
    /// </summary>
    [ProtoContract]
    public class DeleteReminderRequest
    {
        [ProtoMember(1)]
        public int ReminderID { get; set; }

        [ProtoMember(2)]
        public bool DeleteDependentObjects { get; set; }
    }
    #endregion Reminders

    #region Search
    /// <summary>
    /// From and To are nullable, so either end of the range can be left open. SearchFields carries
    /// a string-keyed map of AnyType, and SearchQuery travels as a separate nested message.
    /// </summary>
    [ProtoContract]
    public class BuildTokenRequest1
    {
        [ProtoMember(1)]
        public int OtherUserId { get; set; }

        [ProtoMember(2)]
        public bool IncludeReminders { get; set; }

        [ProtoMember(3)]
        public int SearchFormId { get; set; }

        [ProtoMember(4)]
        public string SearchCommonName { get; set; }

        [ProtoMember(5)]
        public bool SearchLoadItems { get; set; }

        [ProtoMember(6)]
        public DateTime? From { get; set; }

        [ProtoMember(7)]
        public DateTime? To { get; set; }

        [ProtoMember(8)]
        public MapValue<string, AnyType> SearchFields { get; set; }

        [ProtoMember(9)]
        public Nornenia.Unify.Common.Search.SearchQuery SearchQuery { get; set; }
    }

    /// <summary>
    /// Sends a search query together with the list of named fields to aggregate.
    /// </summary>
    [ProtoContract]
    public class SearchTermsAggregationRequest
    {
        [ProtoMember(1)]
        public Nornenia.Unify.Common.Search.SearchQuery Query { get; set; }

        [ProtoMember(2)]
        public List<Nornenia.Unify.Common.Search.NamedField> Fields { get; set; }
    }

    /// <summary>
    /// Level is a plain int, so an unset level reaches the receiver as 0.
    /// </summary>
    [ProtoContract]
    public class SearchFreeTextLevelRequest
    {
        [ProtoMember(1)]
        public Nornenia.Unify.Common.Search.SearchQuery Query { get; set; }

        [ProtoMember(2)]
        public int Level { get; set; }
    }

    /// <summary>
    /// Pairs a search query with a list of names.
    /// </summary>
    [ProtoContract]
    public class SearchFreeTextCustomRequest
    {
        [ProtoMember(1)]
        public Nornenia.Unify.Common.Search.SearchQuery Query { get; set; }

        [ProtoMember(2)]
        public List<string> Names { get; set; }
    }
    #endregion Search

    #region Security
    /// <summary>
    /// The user is passed as a string, not an id, and Right is a DocumentRights value. The item
    /// variant below has the same four-field layout but uses FolderRights.
    /// </summary>
    [ProtoContract]
    public class IsDocumentOperationAllowedRequest
    {
        [ProtoMember(1)]
        public string User{ get; set; }

        [ProtoMember(2)]
        public DocumentRights Right { get; set; }

        [ProtoMember(3)]
        public string DocUri { get; set; }

        [ProtoMember(4)]
        public List<NameValue> Properties { get; set; }
    }

    /// <summary>
    /// Has the same shape and tags as the document check, but takes FolderRights and an item URI.
    /// </summary>
    [ProtoContract]
    public class IsItemOperationAllowedRequest
    {
        [ProtoMember(1)]
        public string User { get; set; }

        [ProtoMember(2)]
        public FolderRights Right { get; set; }

        [ProtoMember(3)]
        public string ItemUri { get; set; }

        [ProtoMember(4)]
        public List<NameValue> Properties { get; set; }
    }

    /// <summary>
    /// Unlike most requests in this file, it carries an explicit tenant id next to the item type
    /// and URI.
    /// </summary>
    [ProtoContract]
    public class RepositoryGetExtendedSecurityRequest
    {
        [ProtoMember(1)]
        public int TenantId { get; set; }

        [ProtoMember(2)]
        public ItemType ItemType { get; set; }

        [ProtoMember(3)]
        public string ItemUri { get; set; }
    }

    /// <summary>
    /// Rights is a list of AssignedRights. OverwriteDifferentChildAcls arrives as false when unset.
    /// </summary>
    [ProtoContract]
    public class RepositorySetSecurityRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public List<AssignedRights> Rights { get; set; }

        [ProtoMember(3)]
        public bool OverwriteDifferentChildAcls { get; set; }
    }

    /// <summary>
    /// Identifies the target item by its URI string and the format by its int id.
    /// </summary>
    [ProtoContract]
    public class RepositoryReevaluateFromatRuleSecurityRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public int FormatId { get; set; }
    }

    /// <summary>
    /// RulesRights maps each SecurityRule to its own list of AssignedRights. Being a Dictionary, it
    /// holds at most one entry per rule.
    /// </summary>
    [ProtoContract]
    public class RepositoryAssignRulesRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public int FormatId { get; set; }

        [ProtoMember(3)]
        public Dictionary<SecurityRule, List<AssignedRights>> RulesRights { get; set; }
    }
    #endregion Security

    #region Share

    /// <summary>
    /// Sends the WebDav name together with the URI of the place it must be unique in.
    /// </summary>
    [ProtoContract]
    public class HierarchyShareIsNameUniqueRequest
    {
        [ProtoMember(1)]
        public string TextUri { get; set; }

        [ProtoMember(2)]
        public string WebDavName { get; set; }
    }

    /// <summary>
    /// Has the same four-field layout as ShareDocumentRequest, except that ShareInfo here is an
    /// ElementShareInfo.
    /// </summary>
    [ProtoContract]
    public class ShareElementRequest
    {
        [ProtoMember(1)]
        public ElementShareInfo ShareInfo { get; set; }

        [ProtoMember(2)]
        public bool DisableMailNotification { get; set; }

        /// <summary>
        /// The notification targets are user ids and group ids as ints, sent as two separate lists
        /// next to the DisableMailNotification flag.
        /// </summary>
        [ProtoMember(3)]
        public List<int> NotificationUsers { get; set; }

        [ProtoMember(4)]
        public List<int> NotificationGroups { get; set; }
    }

    /// <summary>
    /// Shares a document using DocumentShareInfo, with the same notification fields as the element
    /// request.
    /// </summary>
    [ProtoContract]
    public class ShareDocumentRequest
    {
        [ProtoMember(1)]
        public DocumentShareInfo ShareInfo { get; set; }

        [ProtoMember(2)]
        public bool DisableMailNotification { get; set; }

        [ProtoMember(3)]
        public List<int> NotificationUsers { get; set; }

        [ProtoMember(4)]
        public List<int> NotificationGroups { get; set; }
    }

    /// <summary>
    /// Both an item URI string and a nullable ShareId are available, so a caller can set either
    /// one. The class does not enforce that exactly one is given.
    /// </summary>
    [ProtoContract]
    public class GetShareInfoRequest
    {
        [ProtoMember(1)]
        public string ShareItemUri { get; set; }

        [ProtoMember(2)]
        public int? ShareId { get; set; }

        [ProtoMember(3)]
        public bool WithoutPermissions { get; set; }

        [ProtoMember(4)]
        public bool CalculateBreadCrumb { get; set; }
    }
    #endregion Share

    #region Templates
    /// <summary>
    /// A template is addressed by the pair of Id and Culture. This request adds the template's
    /// content as a string in Data.
    /// </summary>
    [ProtoContract]
    public class TemplateAddOrUpdateRequest
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Culture { get; set; }

        [ProtoMember(3)]
        public string Data { get; set; }
    }

    /// <summary>
    /// Adds TemplateGetOptions, sent as a nested message, to the same Id and Culture pair.
    /// </summary>
    [ProtoContract]
    public class TemplateGetRequest
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Culture { get; set; }

        [ProtoMember(3)]
        public cyroRel.Common.Templates.TemplateGetOptions Options { get; set; }
    }

    /// <summary>
    /// One message type serves both the exists check and the delete, since both need only the Id
    /// and Culture pair.
    /// </summary>
    [ProtoContract]
    public class TemplateExistsOrDeleteRequest
    {
        [ProtoMember(1)]
        public string Id { get; set; }

        [ProtoMember(2)]
        public string Culture { get; set; }
    }
    #endregion Templates

    #region User
    /// <summary>
    /// TargetUserId and TargetGroupId are both plain ints, so whichever one the caller leaves unset
    /// arrives as 0.
    /// </summary>
    [ProtoContract]
    public class UserAddSubscriptionRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public int TargetUserId { get; set; }

        [ProtoMember(4)]
        public int TargetGroupId { get; set; }
    }

    /// <summary>
    /// Uses the LinkType enum, which is a different type from the ItemLinkType used by the item
    /// link requests above.
    /// </summary>
    [ProtoContract]
    public class UserAddElementLinkRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }

        [ProtoMember(3)]
        public LinkType LinkType { get; set; }
    }

    /// <summary>
    /// Removal identifies the link by item URI and LinkType only, with no name.
    /// </summary>
    [ProtoContract]
    public class UserRemoveElementLinkByUriRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public LinkType LinkType { get; set; }

    }

    /// <summary>
    /// Both the term and its favorite name are plain strings.
    /// </summary>
    [ProtoContract]
    public class SaveSearchTermAsFavoriteRequest
    {
        [ProtoMember(1)]
        public string Term { get; set; }

        [ProtoMember(2)]
        public string Name { get; set; }
    }
    #endregion User

    #region TreeItem
    /// <summary>
    /// The field accepts either an item URI or a link, as one string, and Mode is a TreeItemMode.
    /// </summary>
    [ProtoContract]
    public class GetTreeItemRequest
    {
        [ProtoMember(1)]
        public string ItemUriOrLink { get; set; }

        [ProtoMember(2)]
        public TreeItemMode Mode { get; set; }
    }

    /// <summary>
    /// Has the same layout as GetTreeItemRequest, but Mode is of the separate TreeItemsMode type.
    /// </summary>
    [ProtoContract]
    public class GetTreeItemsRequest
    {
        [ProtoMember(1)]
        public string ItemUriOrLink { get; set; }

        [ProtoMember(2)]
        public TreeItemsMode Mode { get; set; }
    }

    /// <summary>
    /// IncludeDeleted is a nullable bool, so null, true and false are three distinct values on the
    /// wire.
    /// </summary>
    [ProtoContract]
    public class GetTreeItemsDownToItemRequest
    {
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [ProtoMember(2)]
        public bool? IncludeDeleted { get; set; }
    }
    #endregion TreeItem
}
