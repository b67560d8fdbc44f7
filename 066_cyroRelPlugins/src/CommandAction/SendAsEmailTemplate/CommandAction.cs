using cyroRel.API;
using cyroRel.API.Plugins;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.SendAsEmailTemplate
{
  /// <summary>
  /// This plugin allows users to create a new email based on a predefined DocTemplates template.
  /// </summary>
  [Export(typeof (ICommandAction))]
  [ExportMetadata("Name", "SendAsEmailTemplateCommandAction")]
  [ExportMetadata("Description",
    "Plugin that allows users to create a new email based on a predefined DocTemplates template.")]
  public class CommandAction : BindableBase, ICommandAction
  {
    private IUIStateService _uiStateInstance;
    private IEventAggregator _eventAggregator;
    private IHierarchyProvider _hierarchyProvider;

    /// <summary>
    /// MEF creates the export through this parameterless constructor. Initialize must still run
    /// before Execute.
    /// </summary>
    public CommandAction()
    {

    }

    public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance,
      IEventAggregator EventAggregator)
    {
      _uiStateInstance = UIStateInstance;
      _hierarchyProvider = provider;
      _eventAggregator = EventAggregator;
    }

    /// <summary>
    /// Gets the name of the specific function of the command that the command action executes.
    /// </summary>
    /// <value>The name of the specific function of the command that the command action executes.</value>
    public string CommandVerb
    {
      get { return "SendAsEmailTemplate"; }
    }

    /// <summary>
    /// Gets or sets the parameters that modify the function of the command that the command action executes.
    /// </summary>
    /// <value>The parameters that modify the function of the command that the command action executes.</value>
    public string CommandOption { get; set; }

    /// <summary>
    /// Dynamic parameters injected - like scriptPath, logPath or any others that are heavy enough (like streams)
    /// </summary>
    public object CommandParam { get; set; }

    /// <summary>
    /// Performs the execution of the associated command based on the supplied hierarchy item.
    /// </summary>
    public void Execute()
    {
      // Copies the selection into an array. A null selection gives an empty array, so no rights
      // are checked and the template command still runs.
      HierarchyDocument[] docs = new HierarchyDocument[_uiStateInstance.SelectedDocuments?.Count ?? 0];
      _uiStateInstance.SelectedDocuments?.CopyTo(docs);
      foreach (HierarchyDocument doc in docs)
      {
        // Every selected document needs DocumentEdit. The first refusal shows a message and stops
        // before the template command opens.
        if (!_hierarchyProvider.Security_IsAllowed(doc.ItemUri, DocumentRights.ModifyAllowed))
        {
          MessageBox.Show(cyroRel.Plugins.WPF.Localization.SendAsEmailTemplate_NotAllowed);
          return;
        }
      }

      //Execute DocCreateFromTemplate command
      //We do not know (because of plugin extension Plugins) what plugin the DocCreateFromTemplate is implemented so we init manually
      cyroRel.Plugins.WPF.CommandAction.DocTemplates.DocumentCreateFromTemplateCommandAction docCreateFromTemplateCA =
          new cyroRel.Plugins.WPF.CommandAction.DocTemplates.DocumentCreateFromTemplateCommandAction();
      // Initialize must come before CommandOption and Execute. It passes on this action's own
      // provider, UI state and event aggregator.
      docCreateFromTemplateCA.Initialize(_hierarchyProvider, _uiStateInstance, _eventAggregator);
      // Set before Execute so the template command runs with this option rather than its default.
      docCreateFromTemplateCA.CommandOption = "_ONLYMSGTEMPLATES_";
      docCreateFromTemplateCA.Execute();
    }

    /// <summary>
    /// Returns whether to there are any actions available based on the inputted hierarchy item.
    /// </summary>
    /// <returns>The truth that actions are available based on the inputted hierarchy item.</returns>
    public bool CanExecute()
    {
        // Always enabled and visible; the permission check happens only inside Execute.
        return true;
    }

    public bool ShouldBeVisible()
    {
        return true;
    }

    /// <summary>
    /// Gets the collection of command action metadata.
    /// </summary>
    /// <returns>A collection of objects containing command action metadata.</returns>
    public List<CommandActionItem> GetItems()
    {
        // Returns null rather than an empty list.
        return null;
    }
  }
}
