using System.Runtime.Serialization;

namespace Nornenia.API
{
    /// <summary>Which principal properties a principal search looks in (flags, as in the WCF contract of 059).</summary>
    [Flags, DataContract]
    public enum PrincipalSearchScope
    {
        [EnumMember] NotSet = 0,
        [EnumMember] DisplayName = 1,
        [EnumMember] Fqdn = 2,
        [EnumMember] Mail = 4,
        [EnumMember] Guid = 8,
        [EnumMember] Sid = 16,
        [EnumMember] DownlevelLogonName = 32,
        [EnumMember] Local = 64,
        [EnumMember] Immediate = 128,
        [EnumMember] All = DisplayName | Fqdn | Mail | Guid | Sid | DownlevelLogonName,
    }
}
