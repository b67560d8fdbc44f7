using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// The FiSize enum defines the result of the FileSize conversion
    /// </summary>
    [DataContract]
    public enum FileSize
    {
        /// <summary>
        /// no filesize was calculated
        /// </summary>
        [EnumMember]
        NotSet = 0,

        /// <summary>
        /// Empty FileSize
        /// </summary>
        [EnumMember]
        Empty = 1,

        /// <summary>
        /// Tiny FileSize (1-1024)bytes
        /// </summary>
        [EnumMember]
        Tiny = 2,

        /// <summary>
        /// Small FileSize (1-32)KB
        /// </summary>
        [EnumMember]
        Small = 3,

        /// <summary>
        /// Medium FileSize (33KB-2MB)
        /// </summary>
        [EnumMember]
        Medium = 4,

        /// <summary>
        /// Large FileSize (2MB-100MB)
        /// </summary>
        [EnumMember]
        Large = 5,

        /// <summary>
        /// Huge FileSize (100MB-2GB)
        /// </summary>
        [EnumMember]
        Huge = 6,

        /// <summary>
        /// Very Huge Filesize (above 2GB)
        /// </summary>
        [EnumMember]
        VeryHuge = 7,
        // members cyroRel.Forms (003) names (SearchFormWizardViewModel)
        [EnumMember]
        Default = 8,
        // member cyroRel.Web.EnterpriseServices (065) names (FileSizeSearchParam)
        [EnumMember]
        Any = 9,
    }
}
