/*
 * Declares an int-backed data-contract enum of three ACL sources, where zero means none is set.
 */
using System.Runtime.Serialization;

namespace Nornenia.Security
{
    [DataContract]
    public enum AclSource : int
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        ContentAccess = 1,

        [EnumMember]
        cyroRel = 2
    }
}
