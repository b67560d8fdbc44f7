/*
 * A tree node with expansion and loading state, an item URI, children refreshed by UpdateChildren,
 * and pattern matching; the parent is held weakly, so a child does not keep it alive.
 */
using System.Collections;

namespace cyroRel.Forms.Controls.Tree;

public interface IAdvancedTreeViewNode
{
    bool IsExpanded { get; set; }
    bool IsLoading { get; }
    string ItemUri { get; }
    IEnumerable Children { get; }
    Task UpdateChildren();
    WeakReference<IAdvancedTreeViewNode> Parent { get; }
    bool Matches(string pattern);
}
