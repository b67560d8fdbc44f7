using System.Runtime.Serialization;

namespace Nornenia.API
{
    [DataContract] public enum PrincipalSource { [EnumMember] NotSet = 0, [EnumMember] cyroRel = 1, [EnumMember] AD = 2, [EnumMember] External = 3 }
}
