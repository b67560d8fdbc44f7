/*
 * Contract for fetching a hierarchy document by item URI; returnDeleted defaults to false.
 */
using Nornenia.Unify.Common;

namespace cyroRel.API;

public interface IDocument_GetByItemUriAsync
{
    Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false);
}
