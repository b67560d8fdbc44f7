using System.Runtime.Serialization;
using Nornenia.Archive;
using ProtoBuf;

namespace Nornenia.API.Result
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API.Result"), ProtoContract]
    public class WebDavDocument
    {
        [DataMember, ProtoMember(1)] public int ContentCount { get; set; }
        [DataMember, ProtoMember(2)] public short DeletedState { get; set; }
        [DataMember, ProtoMember(3)] public CheckOutStatus DocCheckOutStatus { get; set; }
        [DataMember, ProtoMember(4)] public string DocumentName { get; set; }
        [DataMember, ProtoMember(5)] public string Eid { get; set; }
        [DataMember, ProtoMember(6)] public string WebDavName { get; set; }
    }
}
