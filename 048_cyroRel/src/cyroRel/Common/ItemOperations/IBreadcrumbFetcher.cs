/*
 * Declares the asynchronous contract for fetching breadcrumb data for an item URI, with an
 * overload that can also ask for details of deleted items.
 */
using System;
using System.Threading.Tasks;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// A really bare-bones BreadcrumbFetcher
    /// </summary>
    [Obsolete("Only for 'simple' breadcrumbs. See cyroRel.Common.Breadcrumb.IBreadcrumbBuilderEx")]
    public interface IBreadcrumbFetcher
    {
        [Obsolete("Only for 'simple' breadcrumbs. See cyroRel.Common.Breadcrumb.IBreadcrumbBuilderEx", true)]
        Task<BreadcrumbData> BreadCrumb_GetDataAsync(string itemUri);

        /// <summary>
        /// BreadcrumbCache implements both overloads and picks one of its two caches by this flag.
        /// </summary>
        [Obsolete("Only for 'simple' breadcrumbs. See cyroRel.Common.Breadcrumb.IBreadcrumbBuilderEx", true)]
        Task<BreadcrumbData> BreadCrumb_GetDataAsync(string itemUri, bool includeDeletedDetails);
    }
}
