/*
 * Declares the int-backed data-contract principal kinds, numbered sparsely at 0, 1, 20, 30, 40 and
 * 50.
 */
using System.Runtime.Serialization;

namespace Nornenia.Security
{
    [DataContract]
    public enum AclPrincipalType : int
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        MailArchivingUser = 1,

        [EnumMember]
        MailViewerUser = 20,

        /// <summary>
        /// A cast from a number between the declared ones, such as 10, gives a value with no name.
        /// </summary>
        [EnumMember]
        MaileDiscovery = 30,

        [EnumMember]
        DelegatedMailboxUser = 40,
        // member cyroRel.Plugins.WPF (066) names (AssignMailboxViewModel)
        [EnumMember]
        UserOrGroup = 50,
    }
}
