/*
 * Defines two result types that serialize through both protobuf-net and DataContract, with every
 * property carrying a protobuf field number and a DataMember. AuthorizeAndTransferResult pairs a
 * new item URI with a list of AuthorizeForTransferResult entries.
 */
using System;
using System.Collections.Generic;
using ProtoContract = ProtoBuf.ProtoContractAttribute;
using ProtoMember = ProtoBuf.ProtoMemberAttribute;
using DataContract = System.Runtime.Serialization.DataContractAttribute;
using DataMember = System.Runtime.Serialization.DataMemberAttribute;
using System.Diagnostics;

namespace cyroRel.Common
{
    /// <summary>
    /// Fields 1 to 12 identify the properties on the protobuf wire, so their numbers must stay
    /// fixed when members are added or reordered. The DebuggerDisplay string references Reason,
    /// Message, ItemUri, DocumentRight and FolderRight, so renaming those properties requires
    /// updating it.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [DataContract]
    [DebuggerDisplay("{Reason} {Message} {ItemUri} doc={DocumentRight} ele={FolderRight}")]
    public class AuthorizeForTransferResult
    {
        [ProtoMember(1)]
        [DataMember]
        public CannotTransferReason Reason { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public string Message { get; set; }

        [ProtoMember(3)]
        [DataMember]
        public string ItemUri { get; set; }

        [ProtoMember(4)]
        [DataMember]
        public Nornenia.Security.DocumentRights DocumentRight { get; set; }

        [ProtoMember(5)]
        [DataMember]
        public Nornenia.Security.FolderRights FolderRight { get; set; }

        [ProtoMember(6)]
        [DataMember]
        public bool SourceIsDocument { get; set; }

        [ProtoMember(7)]
        [DataMember]
        public bool DifferentSites { get; set; }

        [ProtoMember(8)]
        [DataMember]
        public string WebDavName { get; set; }

        [ProtoMember(9)]
        [DataMember]
        public UiItemType ItemType { get; set; }

        [ProtoMember(10)]
        [DataMember]
        public BreadcrumbDataDeletedValues Deleted { get; set; }

        [ProtoMember(11)]
        [DataMember]
        public bool ForCopy { get; set; }

        [ProtoMember(12)]
        [DataMember]
        public bool ForFlatAU { get; set; }
    }

    /// <summary>
    /// Reasons under field 2 nests AuthorizeForTransferResult entries, each serialized with that
    /// type's own field numbers.
    /// </summary>
    [Serializable]
    [ProtoContract]
    [DataContract]
    [DebuggerDisplay("new={NewItemURI} reasons={Reasons}")]
    public class AuthorizeAndTransferResult
    {
        [ProtoMember(1)]
        [DataMember]
        public string NewItemURI { get; set; }

        [ProtoMember(2)]
        [DataMember]
        public List<AuthorizeForTransferResult> Reasons { get; set; }
    }
}
