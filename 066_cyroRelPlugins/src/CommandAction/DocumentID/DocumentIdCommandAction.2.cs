/*
 * Copies the item URIs of the selected documents to the clipboard, one per line, keeping only
 * those on which the user holds the DocId right. It registers as a plain command with no menu
 * items: GetItems returns null and ShouldBeVisible is always true. Initialize must supply the UI
 * state and provider before Execute runs. Execute re-checks CanExecute itself and then shows
 * either a missing-rights message or a copied confirmation.
 */
using cyroRel.API;
using cyroRel.Api;
using cyroRel.API.Events;
using cyroRel.API.HelpersAndExtensions;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.Services;
using cyroRel.Plugins.WPF;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Window = System.Windows.Window;

namespace cyroRel.Plugins.CommandAction.DocumentID
{
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "DocumentIDCommandAction")]
    [ExportMetadata("Description", "Plugin that copies the current selected Document ItemURIs into the clipboard.")]
	// plug-in needs to inherit BindableBase to respond ICommandAction interface
	public class DocumentIdCommandAction : BindableBase, ICommandAction
	{
		#region private

		private cyroRel.API.IHierarchyProvider HierarchyProvider;
        private cyroRel.API.IUIStateService UIStateInstance;
		private IEventAggregator _eventAggregator;

        #endregion

        #region ICommandAction

        public void Initialize(cyroRel.API.IHierarchyProvider provider, cyroRel.API.IUIStateService uiStateInstance, IEventAggregator EventAggregator)
		{
			HierarchyProvider = provider;
            UIStateInstance = uiStateInstance;
			_eventAggregator = EventAggregator;
		}

        public string CommandVerb
        {
            get
            {
                return "DocumentID";
            }
        }

        public string CommandOption
        {
            get;
            set;
        }

        public object CommandParam
        {
            get;
            set;
        }

        public void Execute()
        {
            if (!CanExecute())
            {
                return;
            }

            //// Permission Check for docs
            IList<string> selectedDocumentsItemUris = UIStateInstance.SelectedDocumentsItemUris?.ToArray() ?? Array.Empty<string>();
            var itemUris = selectedDocumentsItemUris.Where(s => HierarchyProvider.Security_IsAllowed(s, DocumentRights.DocId)).ToArray();
            // When no selected document passes the rights check, nothing is copied and the
            // no-rights message names DocId.
            if (itemUris.Length == 0)
            {
                MessageBoxHelper.ShowNoRight(MessageBoxHelper.NoOwner, DocumentRights.DocId, null);
                return;
            }

            // Joins with Environment.NewLine, so two permitted documents give two lines of text.
            Clipboard.SetText(string.Join(Environment.NewLine, itemUris));
            MessageBoxHelper.ShowInfo(MessageBoxHelper.NoOwner, Localization.DocumentID_Copied);
        }

        /// <summary>
        /// Returns docUri unchanged when it already begins with elementUri; otherwise it builds a
        /// shortcut link URI from both.
        /// </summary>
        private string toShortcutItemUri(ItemURI elementUri, string docUri) => docUri.StartsWith(elementUri) ? docUri : ItemLink.CreateLinkItemUriForShortcut(elementUri, new ItemURI(docUri));

        /// <summary>
        /// False until Initialize has set the UI state, and false when no document URI is selected.
        /// </summary>
        public bool CanExecute()
        {
            return UIStateInstance != null && UIStateInstance.SelectedDocumentsItemUris != null && UIStateInstance.SelectedDocumentsItemUris.Count > 0;
        }

		public bool ShouldBeVisible() => true;

		public List<CommandActionItem> GetItems()
		{
			return null;
		}
        #endregion

        #region Service

        /// <summary>
        /// Resolved from CommonService on each access rather than stored.
        /// </summary>
        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;
        #endregion

    }
}
