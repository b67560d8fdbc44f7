/*
 * Declares data-contract recipient kinds: NotSet is 0, User is 1 and Group is 2.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public enum RecipientType
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        User = 1,

        [EnumMember]
        Group = 2
    }
}
