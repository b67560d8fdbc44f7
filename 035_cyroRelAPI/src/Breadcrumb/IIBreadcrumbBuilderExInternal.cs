/*
 * Internal breadcrumb lookup that hands back the data and any exception as a tuple, not a
 * HierarchyProviderResult.
 */
using cyroRel.Common;
using cyroRel.Common.Templates;
using Nornenia.Unify.Common;
using System;
using System.Threading.Tasks;

namespace cyroRel.API.Breadcrumb
{
    internal interface IIBreadcrumbBuilderExInternal
    {
        Task<(BreadcrumbData result, Exception ex)> BreadCrumb_GetDataExAsync(string itemUri, bool includeDeletedDetails);
    }
}
