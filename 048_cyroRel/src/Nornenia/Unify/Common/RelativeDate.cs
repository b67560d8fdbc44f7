/*
 * Declares data-contract relative date ranges numbered 0 to 8, where zero is NotSet.
 */
using System.Runtime.Serialization;

namespace Nornenia.Unify.Common
{
    [DataContract]
    public enum RelativeDate
    {
        [EnumMember]
        NotSet = 0,

        /// <summary>
        /// Each current period is followed by the one before it, for example ThisWeek at 3 and then
        /// LastWeek at 4.
        /// </summary>
        [EnumMember]
        Today = 1,

        [EnumMember]
        Yesterday = 2,

        [EnumMember]
        ThisWeek = 3,

        [EnumMember]
        LastWeek = 4,

        [EnumMember]
        ThisMonth = 5,

        [EnumMember]
        LastMonth = 6,

        [EnumMember]
        ThisYear = 7,

        [EnumMember]
        LastYear = 8
    }
}
