using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API.Result
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API.Result"), ProtoContract]
    public class DavHierarchyItem
    {
        [DataMember, ProtoMember(1)] public string Uri { get; set; }
        [DataMember, ProtoMember(2)] public string WebDavName { get; set; }
    }
}
