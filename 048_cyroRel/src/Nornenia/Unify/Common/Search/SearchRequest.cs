using System.Runtime.Serialization;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Nornenia.Unify.Common.Search
{
    #region Enumerations

    /// <summary>
    /// Defines a search area.
    /// </summary>
    [DataContract]
    public enum SearchScope
    {
        /// <summary>
        /// Search within all sites.
        /// </summary>
        [EnumMember]
        AllSites = 0,

        /// <summary>
        /// Search within all (sub-)folders of the current folder.
        /// </summary>
        [EnumMember]
        AllFolders = 1,

        /// <summary>
        /// Search within the current folder.
        /// </summary>
        [EnumMember]
        CurrentFolder = 2,

        /// <summary>
        /// Search within the current site (035 FavoriteSearchesCache).
        /// </summary>
        [EnumMember]
        Site = 3,
        // members cyroRel.Forms (003) names (AssignmentViewModel, DuplicateDocumentsLocator, ElementTreeMySiteViewModel, FTDocList.xaml, FormFieldsFilterViewModel, IPCListener, SearchFormViewModel, SearchFormWizardViewModel, SearchQueryFormatter, SearchResultFullTextViewModel, SearchScopeHelper, SearchViewModel and 1 more)
        [EnumMember]
        Folder = 4,
        [EnumMember]
        All = 5,
        [EnumMember]
        IncludeSubColumns = 6,
        [EnumMember]
        None = 7,
        [EnumMember]
        Global = 8,
        [EnumMember]
        Everywhere = 9,
        [EnumMember]
        AllSitesAllFolders = 10,
        [EnumMember]
        InSiteAllFolders = 11,
        [EnumMember]
        InSiteCurrentFolder = 12,
        [EnumMember]
        Gallery = 13,
        [EnumMember]
        ViewFolder = 14,
        [EnumMember]
        LocationFolderPath = 15,
        [EnumMember]
        Roll_Up = 16,
        [EnumMember]
        Hierarchy = 17,
        [EnumMember]
        General = 18,
        [EnumMember]
        CurrentSite = 19,
        [EnumMember]
        GlobalSearch = 20,
        [EnumMember]
        FormResultItemId = 21,
        [EnumMember]
        FormItemId = 22,
        [EnumMember]
        NoFilter = 23,
        // members cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
        [EnumMember]
        ItemUri = 24,
        [EnumMember]
        Root = 25,
        // member cyroRel.Web.EnterpriseServices (065) names (SearchService)
        [EnumMember]
        CurrentDocument = 26,
        // member 035 (HierarchyProvider.Search_ConvertUri) names
        [EnumMember]
        FolderId = 27,
        // member cyroRel.Web.EnterpriseServices (065) names (SearchSuggestionProvider)
        [EnumMember]
        AllNodesAndVersions = 28,
        // members cyroRel.Web.EnterpriseServices (065) names (FolderService: deep folder-tree search below a site root / below a folder)
        [EnumMember]
        CurrentBranch = 29,
        [EnumMember]
        CurrentNode = 30,
    }

    /// <summary>
    /// Both selects active and deleted items together.
    /// </summary>
    [DataContract]
    public enum DeletedStatus
    {
        [EnumMember]
        Active,

        [EnumMember]
        Deleted,

        [EnumMember]
        Both,
        // members cyroRel.Forms (003) names (DuplicateDocumentsLocator)
        [EnumMember]
        NoDeleted = 3,
        // member cyroRel.Web.EnterpriseServices (065) names (OfflineService)
        [EnumMember]
        DeletedNotSet = 4,
    }

    /// <summary>
    /// Values are bucket sizes in seconds. For example, Truncate_5min = 60 * 5 = 300 and
    /// Truncate_30min = 1800.
    /// </summary>
    public enum DateTimeResolution: int
    {
        Truncate_1min = 60,
        Truncate_5min = 60 * 5,
        Truncate_10min = 60 * 10,
        Truncate_15min = 60 * 15,
        Truncate_30min = 60 * 30,
    }

    #endregion
}
