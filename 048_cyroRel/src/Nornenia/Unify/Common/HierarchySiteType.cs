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
        Normal = NotSet,
        Unknown = NotSet,
        Share = SharedDocuments,
        Recycleddocuments = DeletedDocuments,
        // members 035 (HierarchyProviderExtensions, ItemsFetcher) uses
        [EnumMember]
        RoleShare = 7,
        [EnumMember]
        FolderShareUser = 8,
        None = NotSet,
        Mailbox = MailBox,
        Shared = SharedSites,
        // singular names 003/046/050 use
        GlobalSite = GlobalSites,
        MySite = MySites,
        SharedSite = SharedSites,
        Unspecified = NotSet
    }
}
