/*
 * Defines the request and result messages for building a token, serialized with protobuf and, for
 * the result, also as a data contract.
 */
using cyroRel.Common.GRPC;
using ProtoBuf;
using Nornenia.Unify.Common.Search;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Nornenia.Unify.Common;

namespace cyroRel.Common
{
    [ProtoContract]
    public class BuildTokenRequest
    {
        /// <summary>
        /// Not serialized directly; protobuf reaches it only through SearchFieldsGrpc below.
        /// </summary>
        public Dictionary<string, object> SearchFields { get; set; }

        /// <summary>
        /// The dictionary travels as a map of AnyType values and is converted back when read.
        /// </summary>
        [ProtoMember(1)]
        internal MapValue<string, AnyType> SearchFieldsGrpc
        {
            get => SearchFields.ToMapValue(a => a.ToAnyType());
            // Replaces the whole dictionary instead of merging into it.
            set => SearchFields = value.FromMapValue(a => a.FromAnyType(null));
        }

        [ProtoMember(2)]
        public SearchQuery SearchQuery { get; set; }
    }

    /// <summary>
    /// Both attributes let the same result travel over protobuf and DataContractSerializer.
    /// </summary>
    [ProtoContract]
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Unify.WCF")]
    public class BuildTokenResult
    {
        /// <summary>
        /// Protobuf tags 1 and 2 identify these fields on the wire, so renumbering breaks
        /// compatibility with existing peers.
        /// </summary>
        [DataMember, ProtoMember(1)] public string Token { get; set; }
        [DataMember, ProtoMember(2)] public string GetCalendar { get; set; }
    }
}
