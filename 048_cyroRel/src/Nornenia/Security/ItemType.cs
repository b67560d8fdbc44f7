/*
 * Declares an int-backed data-contract enum of item kinds: zero is NotSet and the other kinds run
 * from 1 to 3.
 */
using System.Runtime.Serialization;

namespace Nornenia.Security
{
    [DataContract]
    public enum ItemType : int
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        Mailbox = 1,

        [EnumMember]
        PublicFolder = 2,
        // member cyroRel.Plugins.WPF (066) names (AssignMailboxViewModel)
        [EnumMember]
        File = 3
    }
}
