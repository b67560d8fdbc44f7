using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.WPF;
using Nornenia.Security;
using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.DocumentID
{
	/// <summary>
	/// Discovered through MEF as an ICommandAction. The Name metadata identifies this plugin.
	/// </summary>
	[Export(typeof(cyroRel.API.Plugins.ICommandAction))]
	[ExportMetadata("Name", "DocumentIDCommandAction")]
	[ExportMetadata("Description", "Plugin that copies the current selected Document ItemURIs into the clipboard.")]
	public class DocumentIdCommandAction : BindableBase, cyroRel.API.Plugins.ICommandAction
	{
		/// <summary>
		/// Returns the availability of the UIStateInstance
		/// </summary>
		private bool HasUIStateInstance
		{
			get { return UIStateInstance != null; }
		}
		/// <summary>
		/// A collection that stores the information of currently selected objects.
		/// </summary>
		private IUIStateService UIStateInstance;
		/// <summary>
		///  Gets or sets the event aggregator.	
		/// </summary>
		private IEventAggregator EventAggregator;
		/// <summary>
		///   Gets or sets the hierarchy provider.	
		/// </summary>
		private IHierarchyProvider HierarchyProvider;
		/// <summary>
		/// Resolved from CommonService on every access rather than stored.
		/// </summary>
		private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

        /// <summary>
        /// Initializes the command action.
        /// </summary>
        /// <param name="provider">The hierarchy provider.</param>
        /// <param name="uiStateInstance">The UI state.</param>
        /// <param name="EventAggregator">The event aggregator.</param>
        public void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, IEventAggregator EventAggregator)
        {
            this.HierarchyProvider = provider;
            this.UIStateInstance = uiStateInstance;
            this.EventAggregator = EventAggregator;
        }
        /// <summary>
        /// Gets the Action Verb
        /// </summary>
        public string CommandVerb
        {
            get { return "DocumentID"; }
        }

        public string CommandOption { get; set; } = string.Empty;

        public object CommandParam { get;  set; }
        /// <summary>
        /// Copies selected document item uri in the clipboards
        /// </summary>
        public void Execute()
        {
            // Execute may be reached without a prior CanExecute call, so the check is repeated.
            // Execute returns silently when nothing is selected.
            if (!CanExecute())
            {
                  return;
            }

            // Falls back to an empty array if the selection became null after the check.
            var itemUris = UIStateInstance.SelectedDocumentsItemUris?.ToArray() ?? Array.Empty<string>();
            // URIs the user may not read are dropped silently. No message names them.
            var copyableUris = itemUris.Where(uri => HierarchyProvider.Security_IsAllowed(uri, DocumentRights.Read)).ToArray();

            // The no-right message appears only when none of the selected documents is readable.
            if (copyableUris.Length == 0)
            {
                MessageBoxHelper.ShowNoRight(MessageBoxHelper.NoOwner, DocumentRights.Read, null);
                return; 
            }

            // One URI per line, so two readable documents give "a" and "b" on separate lines. WPF
            // Clipboard calls require an STA thread.
            Clipboard.SetText(string.Join(Environment.NewLine, copyableUris));
            MessageBoxHelper.ShowInfo(MessageBoxHelper.NoOwner, cyroRel.Plugins.WPF.Localization.DocumentID_Copied, null);
        }

        /// <summary>
        /// Checks if Execute method can be invoked
        /// </summary>
        /// <returns>
        /// true if it can be invoked otherwise false.
        /// </returns>
        public bool CanExecute()
        {
            // False before Initialize has run or when no document is selected.
            return HasUIStateInstance && (UIStateInstance.SelectedDocumentsItemUris != null && UIStateInstance.SelectedDocumentsItemUris.Count > 0);
        }

        /// <summary>
        /// Gets if the CommandAction should be visible
        /// </summary>
        /// <returns>
        /// true if it should be visible otherwise false.
        /// </returns>
        public bool ShouldBeVisible()
        {
            return true;
        }
        /// <summary>
        /// Gets the items for submenus of the action.
        /// </summary>
        public List<CommandActionItem> GetItems()
        {
            // Null means the action has no submenu.
            return null;
        }
  
    }
}
