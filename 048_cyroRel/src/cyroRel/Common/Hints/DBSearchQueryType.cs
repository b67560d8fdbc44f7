/*
 * Four search hint enums: table kind, result size, query type and query block, each using zero as
 * NotSet.
 */
using ProtoBuf;
using System.Collections.Generic;

namespace cyroRel.Common.Hints
{
    public enum QueryTableType
    {
        NotSet = 0,
        Folder = 1,
        Link = 2,
        ArchiveUnit = 3,
        Permission = 4,
        // members cyroRel.Forms (003) names (QueryHintsControl.xaml)
        HistoryTable = 5,
        ArchiveTable = 6,
        SimpleTable = 7,
        ObjectTable = 8,
    }

    public enum ResultSize
    {
        NotSet = 0,
        Small = 1,
        Large = 2
    }

    public enum DBSearchQueryType
    {
        NotSet = 0,
        /// <summary>
        /// Unnumbered members count up from NotSet, so List is 1 and Sort_Filter is 5.
        /// </summary>
        List,
        Position,
        Count,
        Sort,
        Sort_Filter
    }

    public enum QueryBlockName
    {
        NotSet = 0,
        /// <summary>
        /// Main through Position take 1 to 5, so the explicit SELECT = 6 follows Position without a
        /// gap.
        /// </summary>
        Main,
        Permission,
        Paging,
        Count,
        Position,
        // members cyroRel.Forms (003) names (QueryHintsControl.xaml)
        SELECT = 6,
    }
}
