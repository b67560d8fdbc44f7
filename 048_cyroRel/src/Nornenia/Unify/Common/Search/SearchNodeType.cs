using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// Indicates the node type of a search request element
    /// </summary>
    [DataContract]
    public enum SearchNodeType
    {
        /// <summary>
        /// Indicates that a single search column will be added
        /// </summary>
        [EnumMember]
        AllNodes = 0x00,

        /// <summary>
        /// Indicates that a group of search columns will be added
        /// </summary>
        [EnumMember]
        LeafNode = 0x01,

        /// <summary>
        /// Indicates that a group of custom search columns will be added
        /// </summary>
        [EnumMember]
        CustomNode,
        // members cyroRel.Forms (003) names (CSVExporter, CurrentSearchQueryViewModel, DisplayGeoValueViewModel, DisplayNumberViewModel, DisplayRelativeDateValueViewModel, DisplayTextBoxViewModel, DuplicateDocumentsLocator, SearchViewModel)
        [EnumMember]
        Item = 3,
        [EnumMember]
        TERM = 4,
        [EnumMember]
        None = 5,
        [EnumMember]
        Property = 6,
        [EnumMember]
        Number = 7,
        [EnumMember]
        Real = 8,
        // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions)
        [EnumMember]
        RelationDefinition = 9,
        [EnumMember]
        SearchReferenceMargin = 10,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
        [EnumMember]
        Metadata = 11,
        [EnumMember]
        Value = 12,
        // member cyroRel.Web.EnterpriseServices (065) names (OfflineService)
        [EnumMember]
        Object = 13,
        // member 035 Search_ConvertUri_Parse and 065 SearchSuggestionProvider name for a field key whose search type is not "AllNodes"
        [EnumMember]
        Store = 14,
        // member cyroRel.Web.EnterpriseServices (065) names (FolderService: deep folder-tree search by folder name)
        [EnumMember]
        Element = 15,
    }
}
