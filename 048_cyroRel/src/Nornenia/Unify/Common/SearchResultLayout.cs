using System.Collections.Generic;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// List is 0 and the default.
    /// </summary>
    public enum SearchResultLayout
    {
        List = 0,
        Grid = 1,
        Map = 2,
        Calendar = 3,
    }
}
