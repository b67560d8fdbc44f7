/*
 * A mail document record carried by protobuf (members 1 to 15) and DataContract; the indexer in
 * the other part of this partial class maps MailField values onto the Mail_ properties,
 * AttachmentCount, Version, ModifiedDate and FileSize.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    [ProtoContract, DataContract]
    public partial class MailBoxDocument
    {
        [DataMember, ProtoMember(1)] public string ItemURI { get; set; }
        [DataMember, ProtoMember(2)] public string WebDavName { get; set; }
        [DataMember, ProtoMember(3)] public string DocName { get; set; }
        /// <summary>
        /// Nullable, so a mail without a received date yields null through the MailField indexer.
        /// </summary>
        [DataMember, ProtoMember(4)] public DateTime? Mail_ReceivedDate { get; set; }
        [DataMember, ProtoMember(5)] public string Mail_Subject { get; set; }
        [DataMember, ProtoMember(6)] public string Mail_FROM { get; set; }
        [DataMember, ProtoMember(7)] public string Mail_TO { get; set; }
        [DataMember, ProtoMember(8)] public string Mail_CC { get; set; }
        [DataMember, ProtoMember(9)] public string Mail_BCC { get; set; }
        [DataMember, ProtoMember(10)] public int AttachmentCount { get; set; }
        [DataMember, ProtoMember(11)] public int Version { get; set; }
        [DataMember, ProtoMember(12)] public DateTime ModifiedDate { get; set; }
        /// <summary>
        /// A long, so sizes beyond the int range fit.
        /// </summary>
        [DataMember, ProtoMember(13)] public long FileSize { get; set; }
        [DataMember, ProtoMember(14)] public int ArchiveID { get; set; }
        [DataMember, ProtoMember(15)] public ItemStatuses ItemStatus { get; set; }
    }
}
