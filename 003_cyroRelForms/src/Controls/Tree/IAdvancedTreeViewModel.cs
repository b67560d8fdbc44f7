/*
 * A tree view model that can enter a disposable loading scope and select nodes.
 */
namespace cyroRel.Forms.Controls.Tree;

public interface IAdvancedTreeViewModel
{
    IDisposable EnterLoading();
    IAdvancedTreeViewNode SelectedTreeNodeVisual { get; }
    bool SelectDataItem(IAdvancedTreeViewNode dataItem);
}
