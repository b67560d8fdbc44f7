// Paging and WebDAV result contracts that IGrpcApiAuthenticated and the client's NorneniaWCF/UnifyWCF proxies name;
// members as the WCF data contracts of the same names (namespaces http://schemas.datacontract.org/2004/07/Nornenia.API
// and .../Nornenia.API.Result).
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
