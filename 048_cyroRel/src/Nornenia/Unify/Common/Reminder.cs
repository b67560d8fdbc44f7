/*
 * A reminder on an item, carried by protobuf (members 1 to 28) and DataContract. It holds the
 * date, priority and reason, the mail, calendar and task flags, the creator and last editor, the
 * recipient user or group, display text, and the state of an attached custom action. The nested
 * enums give the fill options, custom-action filter and custom-action state values.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public class Reminder
    {
        /// <summary>
        /// Flags, so the bits combine; All is 7, the three fill bits together.
        /// </summary>
        [Flags]
        public enum FillOptions { None = 0, FillUser = 1, FillBreadcrumb = 2, FillItemName = 4, All = FillUser | FillBreadcrumb | FillItemName }

        public enum CustomFilter { None = 0, OnlyWithCustomAction = 1, OnlyWithoutCustomAction = 2 }

        /// <summary>
        /// Members after None take the implicit values 1 to 13 in order (Failed is 6, FAILED is
        /// 12); inserting a member renumbers the rest and changes the numbers protobuf writes.
        /// </summary>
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
        /// <summary>
        /// The two recipient ids are independent nullable members; nothing here forces one of them
        /// to be set.
        /// </summary>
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

        /// <summary>Same value as ItemUri (some callers spell it ItemURI).</summary>
        [IgnoreDataMember]
        public string ItemURI { get => ItemUri; set => ItemUri = value; }

        /// <summary>
        /// A shallow copy; every member is a string or a value type, so the copy shares nothing
        /// mutable with the original.
        /// </summary>
        public Reminder Clone() => (Reminder)MemberwiseClone();

        /// <summary>
        /// Lists only the ID, URI, date, priority and reason.
        /// </summary>
        public override string ToString() => $"Reminder: ReminderID='{ReminderID}', ItemUri='{ItemUri.ToStringEx()}', ReminderDate='{ReminderDate}', Priority='{Priority}', Reason='{Reason.ToStringEx()}'";
    }
}
