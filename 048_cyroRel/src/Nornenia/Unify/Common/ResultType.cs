/*
 * Declares data-contract result kinds: NotSet is 0, Documents is 1 and Folders is 2.
 */
using System.Runtime.Serialization;
namespace Nornenia.Unify.Common
{
    [DataContract]
    public enum ResultType
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        Documents = 1,

        [EnumMember]
        Folders = 2
    }
}
