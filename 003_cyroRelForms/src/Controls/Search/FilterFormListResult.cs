/*
 * Immutable result of an element-format lookup: the format ids found, whether the format filter
 * should be shown, and whether loading finished.
 */
using System.Collections.Generic;

namespace cyroRel.Forms.Controls.Search
{
    public class FilterFormListResult
    {
        public List<int> ElementFormatFilter { get; }
        public bool FilterVisible { get; }
        public bool ElementFormatFilterLoaded { get; }

        public FilterFormListResult(List<int> elementFormatFilter, bool filterVisible, bool elementFormatFilterLoaded)
        {
            ElementFormatFilter = elementFormatFilter;
            FilterVisible = filterVisible;
            ElementFormatFilterLoaded = elementFormatFilterLoaded;
        }
    }
}
