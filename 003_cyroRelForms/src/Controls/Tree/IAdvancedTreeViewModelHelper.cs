/*
 * Splits an item URI into its folder path and finds matching nodes along such a path, optionally
 * loading children.
 */
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.Controls.Tree;

public interface IAdvancedTreeViewModelHelper
{
    ItemURI[] GetFolderItemUriPath(ItemURI itemURI);
    Task<List<IAdvancedTreeViewNode>> FindNode(ItemURI[] uriPath, IEnumerable<IAdvancedTreeViewNode> items, bool loadChilds, int level = 0);
}
