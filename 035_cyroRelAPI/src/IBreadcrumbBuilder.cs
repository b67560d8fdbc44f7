/*
 * Contract for asynchronously building breadcrumb data, including deleted details, for an item
 * URI.
 */
using cyroRel.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;

public interface IBreadcrumbBuilder
{
    Task<TaskResult<BreadcrumbData>> GetBreadcrumbDataWithDeleted(ItemURI itemURI);
}
