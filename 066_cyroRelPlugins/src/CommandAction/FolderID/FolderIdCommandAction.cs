/*
 * Copies the item URIs of the current folder selection to the clipboard, one per line, keeping
 * only those the user may read. Execute collects the single selected URI and every URI of the
 * multi-selection, then drops empty entries. It filters the rest through the provider's read-right
 * check. It then either shows a no-right message or copies the URIs and confirms. Initialize must
 * supply the UI state first; without it CanExecute returns false and Execute does nothing.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.WPF;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Nornenia.Security;
using Prism.Events;
using Prism.Mvvm;
using System.ComponentModel.Composition;

namespace cyroRel.Plugins.CommandAction.FolderID
{
    using Localization = cyroRel.Plugins.WPF.Localization;
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderIDCommandAction")]
    [ExportMetadata("Description", "Plugin that copies the current Folder ItemURI into the clipboard.")]
    public class FolderIdCommandAction : BindableBase, ICommandAction
    {
        private IHierarchyProvider HierarchyProvider;
        private IUIStateService UIStateInstance;
        private bool HasUIStateInstance => UIStateInstance != null;

        private IEventAggregator _eventAggregator;



        public void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator EventAggregator)

        {
            HierarchyProvider = provider;
            UIStateInstance = uiStateInstance;
            _eventAggregator = EventAggregator;
        }
        public string CommandOption { get; set; } = string.Empty;
        public string CommandVerb => "FolderID";

        /// <summary>
        /// Read from the common service each time it is accessed.
        /// </summary>
        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

        public object CommandParam { get; set; }

        public void Execute()
        {
            // Guards against calls made without UI state or without any selection.
            if (!CanExecute())
            {
                return;
            }
            // The single selected URI always goes first, even when it is empty; empty entries are
            // removed later.
            var itemUris = new[] { UIStateInstance.SelectedHierarchyElementStringItemUri };
            if (UIStateInstance.SelectedHierarchyElements is not null && UIStateInstance.SelectedHierarchyElements.Length > 0)
            {
                // Skips null elements and null URIs. A URI found both here and in the single
                // selection is not deduplicated.
                IEnumerable<string> additionalUris = (from a in (from a in (from a in UIStateInstance.SelectedHierarchyElements
                                                                            where a != null
                                                                            select a.ItemUri)
                                                                  where a != null
                                                                  select a).OfType<string>()
                                                      select a);
                itemUris = itemUris.Concat(additionalUris).ToArray();
            }
            itemUris = itemUris.Where(a => !string.IsNullOrEmpty(a)).ToArray();
            // Each URI is checked on its own, so readable ones are still copied when others are
            // refused.
            var allowedFolders = itemUris.Where(a => HierarchyProvider.Security_IsAllowed(a, FolderRights.Read)).ToArray();
            if (allowedFolders.Length == 0)
            {
                MessageBoxHelper.ShowNoRight(MessageBoxHelper.NoOwner, FolderRights.Read);
                return;
            }
            // Lines are joined with the platform newline.
            Clipboard.SetText(string.Join(global::System.Environment.NewLine, allowedFolders));
            MessageBoxHelper.ShowInfo(MessageBoxHelper.NoOwner, Localization.FolderID_Copied);
        }

        public bool CanExecute()
        {
            // True only with UI state and either a non-empty single URI or at least one selected
            // element.
            return HasUIStateInstance && (!string.IsNullOrEmpty(UIStateInstance.SelectedHierarchyElementStringItemUri) || ((UIStateInstance.SelectedHierarchyElements?.Any()) ?? false));
        }

        public bool ShouldBeVisible()
        {
            return true;// The visibility is also covered by CanExecute method thus avoiding it here.
        }

        public List<CommandActionItem> GetItems()
        {
            return null;
        }
    }
}
