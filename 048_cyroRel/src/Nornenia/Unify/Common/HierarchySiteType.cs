/*
 * Declares the data-contract site types. NotSet and the next six members take 0 to 6 implicitly,
 * and explicit numbers continue from RoleShare at 7. SharedDocuments, DeletedDocuments and
 * Favorits, at 100 to 102, lack EnumMember, so DataContractSerializer throws if asked to serialize
 * them. Every other member serializes by name, while stored or cast values depend on the numbers.
 */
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
        /// NotSet is 0, and GlobalSites through AUSites take 1 to 6 in declaration order; for
        /// example, MailBox is 5.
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
        /// <summary>
        /// A member inserted before this one shifts AUSites and every implicit number after the
        /// insertion point. A member added right after it with no number would take 7, the same
        /// value as RoleShare, so one value would have two names.
        /// </summary>
        [EnumMember]
        AUSites,

        // client-side special areas (035 Extensions.GetSpecialAreas / OpenItemURIsRequestedData); not sent over the wire
        SharedDocuments = 100,
        DeletedDocuments = 101,
        Favorits = 102,
        // members 035 (HierarchyProviderExtensions, ItemsFetcher) uses
        [EnumMember]
        RoleShare = 7,
        /// <summary>
        /// RoleShare (7) and this member (8) come after the 100 range in the source but sit below
        /// it in number, and Enum.GetValues returns values sorted by number rather than by
        /// declaration order.
        /// </summary>
        [EnumMember]
        FolderShareUser = 8,
        // 046 archive suggestions (MatchSuggestion, EmailSearchSuggestionBase) and 065: breadcrumb/search over every site type
        [EnumMember]
        All = 9,
        // 050/052 (project folders get the single-folder shell icon), 003 and 065 (project sites)
        [EnumMember]
        Project = 10,
        // members cyroRel.Forms (003) names (AdminFolderViewModel, AssignElementFormatViewModel, AssignmentViewModel, BaseCommand, BreadcrumbViewModel, ClassificationEditViewModel, DocListViewModelBase, DocumentActivate, DocumentAddFavorite, DocumentBasketViewModel, DocumentCopy, DocumentCut and 52 more)
        [EnumMember]
        Site = 103,
        /// <summary>
        /// Numbering restarts at 103, above the unserialized 100 to 102, so those three values are
        /// never reused.
        /// </summary>
        [EnumMember]
        Document = 104,
        [EnumMember]
        Email = 105,
        [EnumMember]
        Orgunit = 106,
        /// <summary>
        /// This member is named Obsolete but carries no ObsoleteAttribute and serializes like the
        /// rest; 107 to 111 are unassigned before it.
        /// </summary>
        [EnumMember]
        Obsolete = 112,
        [EnumMember]
        User = 113,
        [EnumMember]
        UserTree = 114,
        [EnumMember]
        Grouping = 115,
        [EnumMember]
        Inbox = 116,
        [EnumMember]
        ItemFolder = 117,
        [EnumMember]
        ItemFolder_DefiniteArchive = 118,
        [EnumMember]
        PublicationAdmin = 119,
        [EnumMember]
        Storage = 120,
        [EnumMember]
        Basket = 121,
        [EnumMember]
        MySearchProfiles = 122,
        [EnumMember]
        FollowUps = 123,
        [EnumMember]
        Team = 124,
        [EnumMember]
        Local = 125,
        [EnumMember]
        Community = 126,
        [EnumMember]
        Archive = 127,
        [EnumMember]
        Templates = 128,
        [EnumMember]
        SharedFiles = 129,
        [EnumMember]
        DocumentsManagement = 130,
        [EnumMember]
        CyroRel = 131,
        /// <summary>
        /// 132 and 133 are unassigned before ItemUriOpen.
        /// </summary>
        [EnumMember]
        ItemUriOpen = 134,
        [EnumMember]
        Themes = 135,
        [EnumMember]
        Documents = 136,
        /// <summary>
        /// Structure1 (137) and Structure (138) are separate members with separate wire names.
        /// </summary>
        [EnumMember]
        Structure1 = 137,
        [EnumMember]
        Structure = 138,
        [EnumMember]
        Tasks = 139,
        [EnumMember]
        ArchiveCase = 140,
        [EnumMember]
        Case = 141,
        [EnumMember]
        File = 142,
        [EnumMember]
        System = 143,
        [EnumMember]
        TargetFolders = 144,
        /// <summary>
        /// 145 is unassigned before Element.
        /// </summary>
        [EnumMember]
        Element = 146,
        [EnumMember]
        Elements = 147,
        [EnumMember]
        FilteredHierarchy = 148,
        [EnumMember]
        FilteredDocuments = 149,
        [EnumMember]
        RecycleInstance = 150,
        [EnumMember]
        Recycling = 151,
        [EnumMember]
        Folder = 152,
        [EnumMember]
        SubscribedFolder = 153,
        [EnumMember]
        SharedFolder = 154,
        [EnumMember]
        Group = 155,
        [EnumMember]
        Workspace = 156,
        /// <summary>
        /// 157 is unassigned before Database.
        /// </summary>
        [EnumMember]
        Database = 158,
        [EnumMember]
        SearchResults = 159,
        [EnumMember]
        HierarchyTree = 160,
        [EnumMember]
        Classification = 161,
        [EnumMember]
        Reminder = 162,
        [EnumMember]
        DocumentsTreeItem = 163,
        [EnumMember]
        DocumentsGalleryItem = 164,
        [EnumMember]
        DocumentsReportItem = 165,
        [EnumMember]
        Main = 166,
        /// <summary>
        /// NoType at 167 is a named value of its own, separate from NotSet at 0.
        /// </summary>
        [EnumMember]
        NoType = 167,
        [EnumMember]
        TypeB = 168,
        [EnumMember]
        Enrichment = 169,
        /// <summary>
        /// 170 and 171 are unassigned before GlobalDictionary.
        /// </summary>
        [EnumMember]
        GlobalDictionary = 172,
        [EnumMember]
        Outlook = 173,
        [EnumMember]
        MailFolding = 174,
        /// <summary>
        /// 175 and 176 are unassigned before Library.
        /// </summary>
        [EnumMember]
        Library = 177,
        [EnumMember]
        ContentFolder = 178,
        [EnumMember]
        SubContentFolder = 179,
        [EnumMember]
        Quick = 180,
        /// <summary>
        /// 181 is unassigned before this member, and 183 is unassigned after it.
        /// </summary>
        [EnumMember]
        Commmunication = 182,
        [EnumMember]
        Base = 184,
        [EnumMember]
        Invalid = 185,
        [EnumMember]
        Notification = 186,
        [EnumMember]
        Recent = 187,
        [EnumMember]
        WebLink = 188,
        [EnumMember]
        RepositorySearch = 189,
        [EnumMember]
        Root = 190,
        [EnumMember]
        FolderRepository = 191,
        // members cyroRel.Web.EnterpriseServices (065) names (DtoExtensions, HierarchyProviderExtensions); its FlatAU is AUSites
        [EnumMember]
        Fileshare = 192,
        [EnumMember]
        UserFileshare = 193,
        [EnumMember]
        EnvironmentProcess = 194,
        [EnumMember]
        VirtualSite = 195,
        [EnumMember]
        ComputerData = 196,
        // member cyroRel.Web.EnterpriseServices (065) names (SearchExtensions)
        [EnumMember]
        Live = 198,
        // members cyroRel.Shell (052) names (Root, Element)
        [EnumMember] MailBox_Archive = 201,
        /// <summary>
        /// 197 is unassigned before Live at 198, and 199 and 200 are unassigned before
        /// MailBox_Archive at 201.
        /// </summary>
        [EnumMember] eEvSiteType_Customer = 202,
        [EnumMember] eEvSiteType_ServerSite = 203,
        [EnumMember] eEvSiteType_DefProcess = 204,
        [EnumMember] eEvSiteType_Configuration = 205,
        // members cyroRel.Web.EnterpriseServices (065) names (ViewNameContextProvider)
        [EnumMember] RepoUCP = 206,
        [EnumMember] CoreFolder = 207,
        // members cyroRel.Web.EnterpriseServices (065) names (SidebarItemService)
        [EnumMember] Calendar = 208,
        [EnumMember] Dashboard = 209,
        [EnumMember] Reports = 210,
        [EnumMember] TaskManagement = 211,
        /// <summary>
        /// Numbers 206 to 214 are used without gaps, and the highest, 214, belongs to RegularSite.
        /// </summary>
        [EnumMember] EaflLibrary = 212,
        // member 035 (HierarchyProvider.Search_ConvertUri) names
        [EnumMember] DocumentAdministration = 213,
        // member cyroRel.Web.EnterpriseServices (065) names (SearchSuggestionProvider)
        [EnumMember] RegularSite = 214,
    }
}
