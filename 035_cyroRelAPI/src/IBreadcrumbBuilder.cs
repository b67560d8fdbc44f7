using cyroRel.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;

public interface IBreadcrumbBuilder
{
    /// <summary>
    /// Result includes details of deleted items.
    /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
    Task<TaskResult<BreadcrumbData>> GetBreadcrumbDataWithDeleted(ItemURI itemURI);
#endif
}
