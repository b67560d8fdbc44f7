using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    public interface IBreadcrumbProvider
    {
        /// <summary>The path of breadcrumb items from the root to the item.</summary>
        Task<HierarchyProviderResult<List<BreadcrumbItem>>> BreadCrumb_GetPathAsync(string? itemUri);

        /// <summary>The breadcrumb text of the item (callers read it as a string result).</summary>
        Task<HierarchyProviderResult<string>> BreadCrumb_GetAsync(string itemUri);
    }
}
