/*
 * Command condition that matches the selected element's format caption against the parameter,
 * ignoring case.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;
using System;
using System.ComponentModel.Composition;

namespace cyroRel.Forms.CommandAction.Condition;

[System.ComponentModel.Composition.Export(typeof(ICommandCondition))]
[System.ComponentModel.Composition.ExportMetadata("Name", "FormatNameIs")]
[System.ComponentModel.Composition.ExportMetadata("Description", "True if the current active folder format name is the same as provided in FormatParam.")]
public class FormatNameIs : ICommandCondition
{
  protected IUIStateService _uiStateInstance = null!;
  /// <summary>
  /// Stores the UI state that ShouldBeVisible reads, so Initialize must run first; until then the
  /// field is unset.
  /// </summary>
  public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
  {
    _uiStateInstance = UIStateInstance;
  }

  public bool ShouldBeVisible(string conditionParam)
  {
    // An empty parameter means no format restriction. With a parameter set, having no selected
    // format hides the command.
    if (string.IsNullOrEmpty(conditionParam))
      return true;

    if (_uiStateInstance.SelectedElementFormat == null)
      return false;

    return _uiStateInstance.SelectedElementFormat.Caption.Equals(conditionParam, StringComparison.InvariantCultureIgnoreCase);
  }
}
