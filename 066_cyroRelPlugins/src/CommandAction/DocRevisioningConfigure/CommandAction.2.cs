/*
 * MEF-exported command that opens revisioning configuration for the element format of the selected
 * folder. The host must call Initialize first, because CanExecute and Execute use the injected UI
 * state and provider without null checks. CanExecute requires a selected element and URI, a
 * non-zero FormatId and a global site folder. Execute also requires the Change right on that
 * folder: without it, the user sees a warning and nothing opens. Otherwise it hands the provider
 * and the selected format to DocRevisioning.CommandAction.ConfigureExecute.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Resources;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Hierarchy;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF;
using log4net;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.DocRevisioningConfigure;

[Export(typeof(ICommandAction))]
[ExportMetadata("Name", $"{VERB}CommandAction")]
[ExportMetadata("Description", "Plugin that allows users to configure the Revisioning.")]
public class CommandAction : BindableBase, ICommandAction
{
    /// <summary>
    /// The same constant feeds the exported Name metadata and CommandVerb, so the two stay in step.
    /// </summary>
    public const string VERB = "DocRevisioningConfigure";

    protected IHierarchyProvider _hierarchyProvider
    {
        get => _provider;
    }

    private IUIStateService _uiStateInstance;
    private IHierarchyProvider _provider;
    private Prism.Events.IEventAggregator _eventAggregator;

    public CommandAction()
    {
    }

    public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator EventAggregator)
    {
        _uiStateInstance = UIStateInstance;
        _provider = provider;
        _eventAggregator = EventAggregator;
    }

    public string CommandVerb { get => VERB; }
    public string CommandOption { get; set; }
    public object CommandParam { get; set; }

    public void Execute()
    {
        if (CanExecute())
        {
            // The right is checked against the selected item URI as a string; without Change, the
            // method returns before any configuration UI opens.
            if (this._hierarchyProvider.Security_IsAllowed(_uiStateInstance.SelectedHierarchyElementItemURI.ToString(), Nornenia.Security.FolderRights.Change) == false)
            {
                MessageBox.Show("You do not have the Right to configure this Plugin on this Folder!", "cyroRel", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            cyroRel.Plugins.CommandAction.DocRevisioning.CommandAction.ConfigureExecute(_hierarchyProvider, _uiStateInstance.SelectedElementFormat);
        }
    }

    public bool CanExecute()
    {
        if (_uiStateInstance.SelectedHierarchyElement == null || _uiStateInstance.SelectedHierarchyElementItemURI == null)
        {
            return false;
        }

        if (_uiStateInstance.SelectedHierarchyElement.FormatId == 0 || false == _uiStateInstance.IsGlobalSiteFolderItemUri(_hierarchyProvider))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The command is shown exactly when it can run.
    /// </summary>
    public bool ShouldBeVisible()
    {
        return CanExecute();
    }

    /// <summary>
    /// Returns null, so this command offers no sub-items.
    /// </summary>
    public List<cyroRel.API.Plugins.CommandActionItem> GetItems()
    {
        return null;
    }
}
