using System.Runtime.Serialization;


namespace Nornenia.Unify.Common
{
    /// <summary>
    /// implements specified hierarchy site types
    /// </summary>
    [DataContract]
    public enum HierarchySiteType
    {
        /// <summary>
        /// The members after NotSet take consecutive values 1 to 6 in declaration order, so keep
        /// that order.
        /// </summary>
        [EnumMember]
        NotSet = 0,
        [EnumMember]
        GlobalSites,
        [EnumMember]
        MySites,
        [EnumMember]
        SharedSites,
        [EnumMember]
        RecycleBin,
        [EnumMember]
        MailBox,
        [EnumMember]
        AUSites,

        // client-side special areas (035 Extensions.GetSpecialAreas / OpenItemURIsRequestedData); not sent over the wire
        SharedDocuments = 100,
        DeletedDocuments = 101,
        Favorits = 102,
        // members 035 (HierarchyProviderExtensions, ItemsFetcher) uses
        [EnumMember]
        RoleShare = 7,
        [EnumMember]
        FolderShareUser = 8,
        // 046 archive suggestions (MatchSuggestion, EmailSearchSuggestionBase) and 065: breadcrumb/search over every site type
        [EnumMember]
        All = 9
    }
}
