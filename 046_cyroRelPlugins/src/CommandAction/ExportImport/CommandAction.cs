/*
 * Adds an Export entry and an Import entry to the host's command menus. The host first passes its
 * hierarchy provider and UI state to Initialize, then calls GetItems, whose two items call export
 * or import. Export opens the export settings window directly, while import first asks for one
 * package file. Execute itself does nothing, so all work goes through the items.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using Microsoft.Win32;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.ExportImport;

[Export(typeof(ICommandAction))]
[ExportMetadata("Name", "ExportImportCommandAction")]
[ExportMetadata("Description", "Export & Import Packages.")]
public class CommandAction : BindableBase, ICommandAction
{
    private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.CommandAction.ExportImport");
    private IUIStateService _uiStateInstance;
    private IHierarchyProvider _provider;
    private IEventAggregator _eventAggregator;

    #region Public Methods

    public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance,
        IEventAggregator EventAggregator)
    {
        _uiStateInstance = UIStateInstance;
        _provider = provider;
        _eventAggregator = EventAggregator;
    }

    #endregion

    #region Interface

    /// <summary>
    /// nameof on the namespace segment yields the string "ExportImport".
    /// </summary>
    public string CommandVerb { get; } = nameof(ExportImport);

    public string CommandOption { get; set; }

    public object CommandParam { get; set; }

    public void Execute()
    {
    }

    public bool CanExecute()
    {
        return true;
    }

    public bool ShouldBeVisible()
    {
        return true;
    }

    /// <summary>
    /// Both checks currently return true, so this always gives the same two items; a false
    /// CanExecute would give null, and a false ShouldBeVisible an empty list.
    /// </summary>
    public List<CommandActionItem> GetItems()
    {
        if (!CanExecute())
            return null;

        if (!ShouldBeVisible())
            return [];

        var items = new List<CommandActionItem>();

        items.Add(new CommandActionItem
        {
            IsEnabled = true,
            Header = Localization.ExportImport_Export,
            CanExecute = () => true,
            Execute = export
        });

        items.Add(new CommandActionItem
        {
            IsEnabled = true,
            Header = Localization.ExportImport_Import,
            CanExecute = () => true,
            Execute = import
        });

        return items;
    }

    private void export()
    {
        // Initialize must have run first, because the window receives the stored provider and UI
        // state.
        SettingsWindow.CreateExport(_provider, _uiStateInstance).ShowDialog();
    }

    private void import()
    {
        var openFileDialog = new OpenFileDialog
        {
            Filter = "cyroRelPackage documents|*.iPP", Multiselect = false
        };

        // ShowDialog returns a nullable bool, and both null and false count as cancelled, so no
        // import window opens.
        if (!openFileDialog.ShowDialog().GetValueOrDefault(false))
            return; //was a close

        SettingsWindow.CreateImport(_provider, _uiStateInstance, openFileDialog.FileName).ShowDialog();
    }

    #endregion
}
