using System;

namespace Nornenia.Unify.Common.Search
{
    /// <summary>
    /// The Search Result Field Type enum
    /// </summary>
    public enum SearchResultFieldType
    {
        /// <summary>
        /// Document and Folder enabled for search
        /// </summary>
        NotSet = 0x00,

        /// <summary>
        /// Folder only enabled for search
        /// </summary>
        Folder = 0x01,

        /// <summary>
        /// Document only enabled for search
        /// </summary>
        Document = 0x02,

        /// <summary>
        /// Document and Folder are enabled for search
        /// </summary>
        FolderAndDocument = 0x03
    };
}
