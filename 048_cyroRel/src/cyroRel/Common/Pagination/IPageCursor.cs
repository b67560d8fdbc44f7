/*
 * Cursor contract exposing the sorts and filters applied to a page as settable lists.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;

namespace cyroRel.Common.Pagination
{
    public interface IPageCursor
    {
        List<DocListSort> AppliedSorts { get; set; }
        List<DocListFilter> AppliedFilters { get; set; }
    }
}
