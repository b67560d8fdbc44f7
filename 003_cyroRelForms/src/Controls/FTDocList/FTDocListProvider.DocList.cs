using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.FTDocList;

/// <summary>
/// The full-text hit list reads through the hierarchy provider's document list (IHierarchyProvider.DocList), as
/// IPDocListProvider reads through its IItemListProvider, but without a count cache: every call goes to the server.
/// </summary>
public partial class FTDocListProvider
{
    public Task<int> GetDocListCount(string uri, List<DocListFilter> filter)
        => GetDocListCount(uri, filter, true);

    /// <summary>No cache to answer from, so the count is always fetched and returned (waitForResult changes nothing).</summary>
    public async Task<int> GetDocListCount(string uri, List<DocListFilter> filter, bool waitForResult)
    {
        var result = await _provider.DocList.GetCountAsync(uri, filter).ConfigureAwait(false);
        return result.IsSuccess ? result.Result : 0;
    }

    /// <summary>Null when the page could not be read.</summary>
    public async Task<List<Dictionary<string, object>>> GetDocListPageWithLinks(DocListPageRequest request)
    {
        var result = await _provider.DocList.GetPageWithLinksAsync(request).ConfigureAwait(false);
        return result.IsSuccess ? result.Result : null;
    }

    [System.Obsolete("Use GetDocListSchema(string uri, List<string> desiredProperties) instead. Will be removed 2026.3!", true)]
    public Task<DocListSchema> GetDocListSchema(object uri, List<string> desiredProperties)
        => GetDocListSchema(uri as string, desiredProperties);

    /// <summary>Null when the schema could not be read.</summary>
    public async Task<DocListSchema> GetDocListSchema(string uri, List<string> desiredProperties)
    {
        var result = await _provider.DocList.GetSchemaAsync(uri, desiredProperties).ConfigureAwait(false);
        return result.IsSuccess ? result.Result : null;
    }

    [System.Obsolete("Use GetDocPositionForSelect(DocListPageRequest request, string selectUri) instead. Will be removed 2026.3!", true)]
    public Task<int> GetDocPositionForSelect(DocListPageRequest request, object selectUri)
        => GetDocPositionForSelect(request, selectUri as string);

    /// <summary>0 when the position could not be read.</summary>
    public async Task<int> GetDocPositionForSelect(DocListPageRequest request, string selectUri)
    {
        var result = await _provider.DocList.GetPositionForSelectAsync(request, selectUri).ConfigureAwait(false);
        return result.IsSuccess ? result.Result : 0;
    }
}
