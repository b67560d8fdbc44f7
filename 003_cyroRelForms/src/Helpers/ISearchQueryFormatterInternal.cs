using cyroRel.Forms.Controls.ElementTree;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;

namespace cyroRel.Forms.Helpers;

/// <summary>
/// Formatting steps behind the search query formatter.
/// </summary>
public interface ISearchQueryFormatterInternal
{
    /// <summary>
    /// Scope text depends on the site type and the current item.
    /// </summary>
    Task<string> FormatSearchScope(SearchScope searchScope, HierarchySiteType siteType, string currentItemUri);
    string FormatParameter(SearchParam parameter);
    HierarchyElement GetSelectedHierarchyElement();
    /// <summary>
    /// Uses the tree node or element that is selected when it renders the scope.
    /// </summary>
    Task<string> FormatSearchInAndBeneath(string itemUri, ElementTreeNodeVisual selectedTreeNode, HierarchyElement selectedHierarchyElement, bool renderBreadcrumb);
}
