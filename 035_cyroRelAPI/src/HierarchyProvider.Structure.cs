using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API;
public partial class HierarchyProvider
{
    public async Task<HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>>> Treeitem_GetRepositoryItemsFromPathAsync(string path)
    {
        using NorneniaStopWatch psw = StartStopWatch("Treeitem_GetRepositoryItemsFromPathAsync");
        TaskResult<Tuple<List<TreeItem>, HierarchyDocument>> taskResult = await WebDavGetRepositoryItemsFromPath(path);
        // Uses PropertyBag rather than per-call properties, and unlike the other methods there is
        // no debug logging here.
        HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>> result = taskResult.ToHierarchyProviderResultNotNull(s => s, PropertyBag);
        return result;
    }

}
