using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    /// <summary>
    /// Paging of a list request, with the members of the WCF data contract of the same name (namespace
    /// http://schemas.datacontract.org/2004/07/Nornenia.API).
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class PagingOptions
    {
        [DataMember, ProtoMember(1)] public int? PageNum { get; set; }
        [DataMember, ProtoMember(2)] public int? PageSize { get; set; }
    }
}
