/*
 * Adds an async breadcrumb data lookup by item URI to the partial extended provider interface.
 */
using cyroRel.Common;
using System.Threading.Tasks;

namespace cyroRel.API.Breadcrumb {
    public partial interface IBreadcrumbProviderEx {
        Task<HierarchyProviderResult<BreadcrumbData>> BreadCrumb_GetDataExAsync(string itemUri, bool includeDeletedDetails);
    }
}
