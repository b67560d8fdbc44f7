/*
 * Carries the ACL details for one item URI as a data and protobuf contract: its ACL id next to the
 * current ACL id, how it was assigned, the rule and source it came from, and a list of
 * per-principal rights.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using ProtoBuf;
using workplace.AccessControlCommon;

namespace Nornenia.Security
{
    /// <summary>
    /// The extended information about the ACL
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Security")]
    [ProtoContract]
    public class AclInfo
    {
        public AclInfo()
        {
            // Starts Rights as an empty list so entries can be added without a null check;
            // serializers that skip constructors, such as DataContractSerializer, do not run this.
            this.Rights = new List<AssignedRights>();
        }

        [DataMember(Name = "ItemUri")]
        [ProtoMember(1)]
        public string ItemUri { get; set; }

        [DataMember(Name = "AclId")]
        [ProtoMember(2)]
        public int AclId { get; set; }
        
        [DataMember(Name = "CurrentAclId")]
        [ProtoMember(3)]
        public int CurrentAclId { get; set; }

        [DataMember(Name = "AclAssignmentType")]
        [ProtoMember(4)]
        public AclAssignmentType AclAssignmentType { get; set; }

        [DataMember(Name = "AssignedFromRule")]
        [ProtoMember(5)]
        public SecurityRule AssignedFromRule { get; set; }

        [DataMember(Name = "Source")]
        [ProtoMember(6)]
        public AclSource Source { get; set; }

        [DataMember(Name = "Rights")]
        [ProtoMember(7)]
        public List<AssignedRights> Rights { get; set; }
    }
}
