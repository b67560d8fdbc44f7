/*
 * Command condition that shows a command when the active tree node's ItemURI compares >= to the
 * ItemURI built from the condition parameter. It reads state from UIStateService.Instance.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Services;
using Prism.Events;
using Nornenia.Unify.CommonItemURI;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction.Condition;

[System.ComponentModel.Composition.Export(typeof(ICommandCondition))]
[System.ComponentModel.Composition.ExportMetadata("Name", "FolderIsItemUri")]
[System.ComponentModel.Composition.ExportMetadata("Description", "True if current active folder in tree is below the given ItemUri.")]
public class FolderIsItemUri : ICommandCondition
{
  /// <summary>
  /// Nothing is stored; the passed services are not used.
  /// </summary>
  public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
  {
  }

  public bool ShouldBeVisible(string conditionParam)
  {
    // With no parameter the command is always visible.
    if (string.IsNullOrEmpty(conditionParam))
      return true;

    if (UIStateService.Instance.ActiveTreeNode == null)
      return false;

    return new ItemURI(UIStateService.Instance.ActiveTreeNode.Item.ItemURI) >= new ItemURI(conditionParam);
  }
}
