using System.Runtime.Serialization;

namespace Nornenia.API
{
    [DataContract] public enum UserDeletionState { [EnumMember] Active = 0, [EnumMember] Deleted = 1, [EnumMember] DeletedByAdmin = 2 }
}
