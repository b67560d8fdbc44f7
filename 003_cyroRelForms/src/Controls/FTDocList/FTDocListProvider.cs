/*
 * Supplies document-list data from the hierarchy provider passed to its constructor. Its count
 * request with an untyped uri passes on to the string overload, with a non-string uri turned into
 * null.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Forms.Controls.FTDocList;

public partial class FTDocListProvider : IDocListDataProvider
{
    private readonly IHierarchyProvider _provider;
    public FTDocListProvider(IHierarchyProvider provider)
    {
        _provider = provider;
    }

    [System.Obsolete("Use GetDocListCount(string uri, List<DocListFilter> filter) instead. Will be removed 2026.3!", true)]
    public Task<int> GetDocListCount(object uri, List<DocListFilter> filter)
        => GetDocListCount(uri as string, filter);

    public void ResetCache()
    {
    }
}
