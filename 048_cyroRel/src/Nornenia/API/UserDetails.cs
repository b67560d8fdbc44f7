using System.Runtime.Serialization;
using Nornenia.Unify.CommonItemURI;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class UserDetails : PrincipalInfo
    {
        [DataMember, ProtoMember(1)] public string FirstName { get; set; }
        [DataMember, ProtoMember(2)] public string LastName { get; set; }
        [DataMember, ProtoMember(3)] public string FullName { get; set; }
        [DataMember, ProtoMember(4)] public string Email { get; set; }
        [DataMember, ProtoMember(5)] public string Description { get; set; }
        [DataMember, ProtoMember(6)] public Guid? Guid { get; set; }
        [DataMember, ProtoMember(7)] public DateTime LastAdUpdate { get; set; }
        [DataMember, ProtoMember(8)] public string LdapPath { get; set; }
        [DataMember, ProtoMember(9)] public string Sid { get; set; }
        [DataMember, ProtoMember(10)] public List<NameValueEx> CustomProperties { get; set; }
        [DataMember, ProtoMember(11)] public UserLocalLoginInfo ExternalInfo { get; set; }
    }
}
