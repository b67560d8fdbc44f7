using System.Runtime.Serialization;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class GroupDetails : PrincipalInfo
    {
        [DataMember, ProtoMember(1)] public string GroupName { get; set; }
        [DataMember, ProtoMember(2)] public string Email { get; set; }
        [DataMember, ProtoMember(3)] public string Description { get; set; }
        [DataMember, ProtoMember(4)] public Guid? Guid { get; set; }
        [DataMember, ProtoMember(5)] public string LdapPath { get; set; }
        [DataMember, ProtoMember(6)] public int OwnerUserId { get; set; }
        [DataMember, ProtoMember(7)] public bool Predefined { get; set; }
        [DataMember, ProtoMember(8)] public string Sid { get; set; }
        [DataMember, ProtoMember(9)] public List<NameValueEx> CustomProperties { get; set; }
    }
}
