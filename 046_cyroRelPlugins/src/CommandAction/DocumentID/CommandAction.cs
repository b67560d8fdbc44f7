/*
 * Copies the item URIs of all selected documents to the clipboard, one per line, and confirms with
 * a message box. The command is always visible. It is enabled only when UI state exists and at
 * least one document is selected. Initialize stores the services without null checks, which is why
 * CanExecute guards against missing UI state.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using Prism.Events;
using Prism.Mvvm;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.CommandAction.DocumentID
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentIDCommandAction")]
    [ExportMetadata("Description", "Plugin that copies the current selected Document ItemURIs into the clipboard.")]
    public class CommandAction : BindableBase, ICommandAction, System.ComponentModel.INotifyPropertyChanged {
        #region Service Provider Methods

        IUIStateService _uiStateInstance;
        IHierarchyProvider _provider;
        IEventAggregator _eventAggregator;
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator) {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        #endregion Service Provider Methods

        #region IInplaceAction

        public string CommandVerb => "DocumentID";
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }

        public void Execute() {
            if (!CanExecute()) {
                return;
            }
            // The URIs are joined with CRLF, so "a" and "b" become "a\r\nb".
            Clipboard.SetText(string.Join("\r\n", _uiStateInstance.SelectedDocumentsItemUris));
            MessageBox.Show(Localization.DocumentID_Copied);
        }

        /// <summary>
        /// Converts an ItemURI of a document into an item link, if this document is a shortcut into another element.
        /// </summary>
        private string toShortcutItemUri(ItemURI elementUri, string docUri) {
            // A document URI that starts with the element URI lies inside that element and is
            // returned unchanged; any other URI is turned into a shortcut link item URI.
            if (docUri.StartsWith(elementUri)) {
                return docUri;
            }
            return Nornenia.Unify.Common.ItemLink.CreateLinkItemUriForShortcut(elementUri, new ItemURI(docUri));
        }

        /// <summary>
        /// Execute calls this again, so an empty or missing selection makes Execute do nothing.
        /// </summary>
        public bool CanExecute() {
            return
                _uiStateInstance != null &&
                _uiStateInstance.SelectedDocumentsItemUris != null &&
                _uiStateInstance.SelectedDocumentsItemUris.Count > 0;
        }

        public bool ShouldBeVisible() {
            return true;
        }

        /// <summary>
        /// No sub-items; this is a single command.
        /// </summary>
        public List<CommandActionItem> GetItems() {
            return null;
        }

        #endregion

    }
}
