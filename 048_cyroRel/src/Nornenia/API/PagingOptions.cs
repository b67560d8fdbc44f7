using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class PagingOptions
    {
        [DataMember, ProtoMember(1)] public int? PageNum { get; set; }
        [DataMember, ProtoMember(2)] public int? PageSize { get; set; }
    }
}
