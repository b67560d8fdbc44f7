using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.API
{
    /// <summary>
    /// A user or group principal (UserDetails, GroupDetails), with the members of the WCF data contract of the same
    /// name (namespace http://schemas.datacontract.org/2004/07/Nornenia.API).
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.API"), ProtoContract]
    [ProtoInclude(100, typeof(UserDetails)), ProtoInclude(200, typeof(GroupDetails))]
    [KnownType(typeof(UserDetails)), KnownType(typeof(GroupDetails))]
    public class PrincipalInfo
    {
        [DataMember, ProtoMember(1)] public int Id { get; set; }
        [DataMember, ProtoMember(2)] public string Name { get; set; }
        [DataMember, ProtoMember(3)] public string DisplayName { get; set; }
        [DataMember, ProtoMember(4)] public string LogonName { get; set; }
        [DataMember, ProtoMember(5)] public bool Hidden { get; set; }
        [DataMember, ProtoMember(6)] public UserDeletionState Deleted { get; set; }
        [DataMember, ProtoMember(7)] public PrincipalSource PrincipalSource { get; set; }
        [DataMember, ProtoMember(8)] public PrincipalType PrincipalType { get; set; }
        [DataMember, ProtoMember(9)] public int? TenantId { get; set; }

        public override string ToString() => $"{GetType().Name}: Id='{Id}', Name='{Name}', DisplayName='{DisplayName}'";
    }
}
