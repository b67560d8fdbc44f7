/*
 * Carries a service error as fault detail that both DataContract and protobuf can serialize.
 * ToString reports ErrorCode, ErrorMessage and Type, but leaves ExceptionMessage out.
 */
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common
{
    /// <summary>Fault detail of the cyroRel services (FaultException&lt;cyroRelFault&gt;).</summary>
    [DataContract, ProtoContract]
    public class cyroRelFault
    {
        [DataMember, ProtoMember(1)] public cyroRelStatus ErrorCode { get; set; }
        [DataMember, ProtoMember(2)] public string ErrorMessage { get; set; }
        [DataMember, ProtoMember(3)] public string ExceptionMessage { get; set; }
        [DataMember, ProtoMember(4)] public string Type { get; set; }

        public override string ToString() => $"cyroRelFault: ErrorCode='{ErrorCode}', ErrorMessage='{ErrorMessage}', Type='{Type}'";
    }
}
