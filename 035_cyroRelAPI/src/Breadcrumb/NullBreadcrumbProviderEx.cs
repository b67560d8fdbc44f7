/*
 * Breadcrumb provider that reports success with a null result; marking it Obsolete with error set
 * turns any use into a compile error.
 */
using cyroRel.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.Breadcrumb;

[Obsolete("Only useful at design time", true)]
public class NullBreadcrumbProviderEx : IBreadcrumbProviderEx
{
    public Task<HierarchyProviderResult<BreadcrumbData>> BreadCrumb_GetDataExAsync(string itemUri, bool includeDeletedDetails) => Task.FromResult(TaskResultTools.NewSuccessHierarchyProviderResult((BreadcrumbData)null));
}
