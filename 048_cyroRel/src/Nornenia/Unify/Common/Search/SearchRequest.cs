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
        Site = 3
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
        Both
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
