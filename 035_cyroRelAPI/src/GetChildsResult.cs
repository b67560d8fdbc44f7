using Nornenia.Unify.Common;
using System.Collections.Generic;

namespace cyroRel.API
{
    /// <summary>
    /// Represents data for <see cref="HierarchyProviderResult{T}"/> for method <see cref="IHierarchyProvider.GetChilds">
    /// Get childs.</see> event.
    /// </summary>
    public class GetChildsResult : List<HierarchyElement>
    {
        /// <summary>
        /// Paging details start at zero until the provider sets them.
        /// </summary>
        public GetChildsResult() : base()
        { }

        public GetChildsResult(IEnumerable<HierarchyElement> elements) : base(elements)
        { }

        /// <summary>
        /// Represents the index of the first element in the Children list.
        /// </summary>
        public int FirstElement { get; set; }

        /// <summary>
        /// Represents the total number of child elements in parent element.
        /// </summary>
        public int TotalElements { get; set; }
    }
}
