using Nornenia.Unify.Common;

namespace cyroRel.API;

public interface IDocument_GetByItemUriAsync
{
    /// <summary>
    /// Deleted documents are excluded unless asked for.
    /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
    Task<HierarchyProviderResult<HierarchyDocument>> Document_GetByItemUriAsync(string documentItemUri, bool returnDeleted = false);
#endif
}
