using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API;
using NorneniaStopWatch = Nornenia.Unify.Common.NorneniaStopWatch; // the global namespace NorneniaStopWatch (032) hides the type
public partial class HierarchyProvider
{
#if HIERARCHYPROVIDER_OLDER_GENERATION // the other version of .UserResourcesAndBreadcrumb.cs ShellExtension_GetTreeItemsAndDocumentAsync(path) (same result, built over GetTreeItemsDownToItemWithDocument); its WebDavGetRepositoryItemsFromPath and PropertyBag exist nowhere; not an interface member, no caller
    public async Task<HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>>> Treeitem_GetRepositoryItemsFromPathAsync(string path)
    {
        using NorneniaStopWatch psw = StartStopWatch("Treeitem_GetRepositoryItemsFromPathAsync");
        TaskResult<Tuple<List<TreeItem>, HierarchyDocument>> taskResult = await WebDavGetRepositoryItemsFromPath(path);
        // Uses PropertyBag rather than per-call properties, and unlike the other methods there is
        // no debug logging here.
        HierarchyProviderResult<Tuple<List<TreeItem>, HierarchyDocument>> result = taskResult.ToHierarchyProviderResultNotNull(s => s, PropertyBag);
        return result;
    }
#endif

}
