using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// The type of the document in search
    /// </summary>
    [DataContract]
    public enum ItemType
    {
        /// <summary>
        /// Unknown item
        /// </summary>
        [EnumMember]
        Unknown = 0x00,

        /// <summary>
        /// Search in folders
        /// </summary>
        [EnumMember]
        Folder = 0x01,

        /// <summary>
        /// Search in documents
        /// </summary>
        [EnumMember]
        Document = 0x02,
        // members cyroRel.Forms (003) names (AssignmentViewModel, SearchFormWizardViewModel)
        [EnumMember]
        ElementList = 5,
        [EnumMember]
        Default = 6,
        // member cyroRel.Web.EnterpriseServices (065) names (ItemTypeSearchParam)
        [EnumMember]
        Any = 7,
        // member cyroRel.Web.EnterpriseServices (065) names (OfflineService)
        [EnumMember]
        Element = 8,
    };
}
