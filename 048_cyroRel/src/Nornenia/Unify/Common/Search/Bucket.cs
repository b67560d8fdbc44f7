/*
 * One value with its hit count, carried by protobuf and DataContract serialisers.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common.Search
{
    [ProtoContract, DataContract]
    public class Bucket
    {
        [DataMember, ProtoMember(1)] public string Value { get; set; }
        [DataMember, ProtoMember(2)] public long Count { get; set; }
    }
}
