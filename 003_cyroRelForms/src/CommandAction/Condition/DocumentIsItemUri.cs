/*
 * Command condition that shows a command only when every selected document's ItemURI compares >=
 * the ItemURI given as the parameter.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.Services;
using Prism.Events;
using Nornenia.Unify.CommonItemURI;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction.Condition;

[System.ComponentModel.Composition.Export(typeof(ICommandCondition))]
[System.ComponentModel.Composition.ExportMetadata("Name", "DocumentIsItemUri")]
[System.ComponentModel.Composition.ExportMetadata("Description", "True if current active document(s) are below the given ItemUri.")]
public class DocumentIsItemUri : ICommandCondition
{
  /// <summary>
  /// The arguments are ignored; the check reads UIStateService.Instance directly.
  /// </summary>
  public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
  {
  }

  public bool ShouldBeVisible(string conditionParam)
  {
    // An empty parameter hides the command. An empty selection skips the loop and shows it.
    if (string.IsNullOrEmpty(conditionParam))
      return false;

    foreach (var selectedDocument in UIStateService.Instance.SelectedDocuments)
      if (!(new ItemURI(selectedDocument.ItemUri) >= new ItemURI(conditionParam)))
        return false;

    return true;
  }
}
