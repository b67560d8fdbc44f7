using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    public class UserLocalLoginInfo
    {
        [DataMember, ProtoMember(1)] public int UserId { get; set; }
        [DataMember, ProtoMember(2)] public int AccessFailedCount { get; set; }
        [DataMember, ProtoMember(3)] public DateTime CreationDate { get; set; }
        [DataMember, ProtoMember(4)] public int CreatorId { get; set; }
        [DataMember, ProtoMember(5)] public bool EmailConfirmed { get; set; }
        [DataMember, ProtoMember(6)] public bool LockoutEnabled { get; set; }
        [DataMember, ProtoMember(7)] public DateTime LockoutEnd { get; set; }
        [DataMember, ProtoMember(8)] public string LoginToken { get; set; }
        [DataMember, ProtoMember(9)] public string PasswordHash { get; set; }
        [DataMember, ProtoMember(10)] public string SecurityStamp { get; set; }
        [DataMember, ProtoMember(11)] public bool TwoFactorEnabled { get; set; }
        [DataMember, ProtoMember(12)] public string TwoFactorKey { get; set; }
        [DataMember, ProtoMember(13)] public string TwoFactorRecoveryCodes { get; set; }
    }
}
