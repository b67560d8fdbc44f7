/*
 * Asynchronously builds an extended breadcrumb for an item; callers that omit the deletion state
 * pass UNKNOWN.
 */
using System.Threading.Tasks;

namespace cyroRel.Common.Breadcrumb
{
    public interface IBreadcrumbBuilderEx
    {
        Task<BreadCrumb_GetExResult> BreadCrumb_GetExAsync(string itemUri, string webDavName, BreadcrumbDataDeletedValues isDeleted = BreadcrumbDataDeletedValues.UNKNOWN);
    }
}
