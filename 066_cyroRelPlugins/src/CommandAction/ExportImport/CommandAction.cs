/*
 * Exposes Export and Import menu items for the element selected in the hierarchy, for use as an
 * exported ICommandAction. Initialize stores the provider, UI state and event aggregator, and must
 * run before CanExecute or GetItems, which use the first two. GetItems offers the items only when
 * the user holds Modify rights on the selected element. Execute does nothing; the work runs
 * through each item's Execute delegate. Export opens a settings window directly, while Import
 * first asks for a single .iPP file and passes its path to the import window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Microsoft.Win32;

using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;
using Prism.Mvvm;
using cyroRel.Plugins.WPF;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    using Localization = cyroRel.Plugins.WPF.Localization;
    /// <summary>
    /// Exports and imports packages.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "ExportImportCommandAction")]
    [ExportMetadata("Description", "Export & Import Packages.")]
    public class CommandAction : BindableBase, ICommandAction
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.CommandAction.ExportImport");

        private IEventAggregator _eventAggregator;
        private IUIStateService UiStateInstance { get; set; }
        private IHierarchyProvider HierarchyProvider { get; set; }

        public CommandAction()
        {
        }

        #region ICommandAction

        /// <summary>
        /// Must be called before CanExecute, GetItems or either item runs, since those dereference
        /// UiStateInstance and HierarchyProvider without null checks.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            UiStateInstance = UIStateInstance;
            HierarchyProvider = provider;
            _eventAggregator = EventAggregator;
        }

        public string CommandVerb => "ExportImport";

        /// <summary>
        /// Gets or sets command option.
        /// </summary>
        public string? CommandOption { get; set; }
        public object? CommandParam { get; set; }
        public void Execute()
        {
        }

        #region Action Items
        /// <summary>
        /// Returns true only when an element is selected and the user has Modify rights on it; a
        /// null URI short-circuits, so the security check never receives null.
        /// </summary>
        public bool CanExecute()
        {
            Nornenia.Unify.CommonItemURI.ItemURI uri = UiStateInstance.SelectedHierarchyElementItemURI;
            if (uri != null && HierarchyProvider.Security_IsAllowed(uri, Nornenia.Security.FolderRights.Modify))
            {
                return true;
            }
            return false;
        }

        public bool ShouldBeVisible()
        {
            return true;
        }

        /// <summary>
        /// Returns null when CanExecute fails and an empty list when hidden, which cannot happen
        /// because ShouldBeVisible returns true; otherwise it returns the two items.
        /// </summary>
        public List<CommandActionItem>? GetItems()
        {
            if (!CanExecute())
            {
                return null;
            }
            if (!ShouldBeVisible())
            {
                return new();
            }
            List<CommandActionItem> plugins = new()
            {
                new CommandActionItem
                {
                    // Each item is enabled with a CanExecute that returns true, because the rights
                    // check already ran when GetItems built the list.
                    IsEnabled = true,
                    Header = Localization.ExportImport_Export,
                    CanExecute = () => { return true; },
                    Execute = ExecuteExport
                },

                new CommandActionItem
                {
                    IsEnabled = true,
                    Header = Localization.ExportImport_Import,
                    CanExecute = () => { return true; },
                    Execute = ExecuteImport
                }
            };

            return plugins;
        }
        #endregion Action Items

        private void ExecuteExport()
        {
            // ShowDialog is modal, so this call blocks until the export window closes.
            SettingsWindow.CreateExport(HierarchyProvider, UiStateInstance).ShowDialog();
        }

        private void ExecuteImport()
        {
            OpenFileDialog fileDialog = new OpenFileDialog
            {
                Filter = "cyroRelPackage documents|*.iPP",
                Multiselect = false
            };

            // ShowDialog returns a nullable bool, and both false and null (the dialog was
            // cancelled) end the import before any window opens.
            if (fileDialog.ShowDialog() != true)
            {
                return;
            }

            SettingsWindow.CreateImport(HierarchyProvider, UiStateInstance, fileDialog.FileName).ShowDialog();
        }

        #endregion ICommandAction
    }
}
