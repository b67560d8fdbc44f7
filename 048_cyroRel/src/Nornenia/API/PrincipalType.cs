using System.Runtime.Serialization;

namespace Nornenia.API
{
    [DataContract] public enum PrincipalType { [EnumMember] NotSet = 0, [EnumMember] User = 1, [EnumMember] Group = 2 }
}
