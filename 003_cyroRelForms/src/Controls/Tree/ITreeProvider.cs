/*
 * Supplies tree items: the first level, the children of an item URI, or a single item.
 */
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Tree;

public interface ITreeProvider
{
    Task<List<TreeItem>> GetFirstLevel(bool waitForResult);
    Task<List<TreeItem>> GetTreeItems(string itemUri);
    Task<TreeItem> GetTreeItem(string itemUri);
}
