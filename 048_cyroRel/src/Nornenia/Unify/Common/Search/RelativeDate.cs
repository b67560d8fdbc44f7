using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// The RelativeDate enum defines the result of the RelativeDate conversion
    /// </summary>
    [DataContract]
    public enum RelativeDate
    {
        /// <summary>
        /// no relative date was calculated
        /// </summary>
        [EnumMember]
        NotSet = 0,

        /// <summary>
        /// from and untill are today
        /// </summary>
        [EnumMember]
        Today = 1,

        /// <summary>
        /// from and untill are yesterday
        /// </summary>
        [EnumMember]
        Yesterday = 2,

        /// <summary>
        /// from and untill are this week
        /// </summary>
        [EnumMember]
        ThisWeek = 3,

        /// <summary>
        /// from and untill are last week
        /// </summary>
        [EnumMember]
        LastWeek = 4,

        /// <summary>
        /// from and untill are this month
        /// </summary>
        [EnumMember]
        ThisMonth = 5,

        /// <summary>
        /// from and untill are last months
        /// </summary>
        [EnumMember]
        LastMonth = 6,

        /// <summary>
        /// from and until are this year
        /// </summary>
        [EnumMember]
        ThisYear = 7,

        /// <summary>
        /// from and until are last year
        /// </summary>
        [EnumMember]
        LastYear = 8,
        // members cyroRel.Forms (003) names (SearchFormWizardViewModel)
        [EnumMember]
        Default = 9,
        // member cyroRel.Web.EnterpriseServices (065) names (RelativeDateSearchParam)
        [EnumMember]
        Any = 10,
    }
}
