/*
 * Replaces the content of the one selected document with a file the user picks from disk, as a
 * command plugin exported through MEF. Execute blocks on ExecuteAsync, which asks for the file and
 * lets VerifyForChangedExtension settle a differing extension. It then uploads through the
 * hierarchy provider. On failure it reports a checkout error; on success it announces the content
 * change and opens the attribute-editing command. The upload step returns a tri-state name flag
 * paired with a failure result, and ExecuteAsync branches on which of them is null. Initialize
 * must run before Execute or CanExecute, because both read the stored UI state.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.FileAsNewVersion
{
    using Localization = cyroRel.Plugins.WPF.Localization;
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FileAsNewVersionCommandAction")]
    [ExportMetadata("Description", "Plugin add a file from the hard disk to the selected file as a new version.")]
    public class FileAsNewVersionCommandAction : BindableBase, ICommandAction
    {
        private const string VERB = "FileAsNewVersion";
        /// <summary>
        /// Plugin name used to look up the attribute editor in the plugin manager after a
        /// successful upload.
        /// </summary>
        private const string DocumentEditAttributesCommand = "DocumentEditAttributesCommandAction";

        public FileAsNewVersionCommandAction()
        {
        }

        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// The same three services are later handed on unchanged to the attribute-editing command.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        public string CommandVerb => VERB;

        public string CommandOption { get; set; }

        public object CommandParam { get; set; }

        public void Execute()
        {
            _log.Debug("Execute started.");

            // Only the first selected document is used; CanExecute enables the command only when
            // exactly one is selected.
            HierarchyDocument selectedDocument = _uiStateInstance.SelectedDocuments?.FirstOrDefault();
            _log.Debug("FileAsNewVersion called for the document {WebDavName} {ItemUri}", selectedDocument.WebDavName, selectedDocument.ItemUri);
            // RunSync blocks the caller until the dialogs, the upload and any follow-up command
            // have all finished.
            AsyncHelpers.RunSync(() => ExecuteAsync(selectedDocument));
            _log.Debug("Execute finished.");
        }

        private async Task ExecuteAsync(HierarchyDocument selectedDocument)
        {
            // Null means there was no document or the dialog was cancelled, so nothing is
            // uploaded.
            string newContentFilePath = QueryUserForNewContent(selectedDocument);
            if (newContentFilePath == null)
            {
                return;
            }

            (bool? nameChanged, TaskResult result) = await UploadFileAsNewContent(newContentFilePath, selectedDocument);

            if (result != null)
            {
                // The provider gets both the general error text and a formatter for the locked
                // case, which fills in the document name, the checkout holder and the checkout
                // time converted to local time.
                WpfStuff.Error(await _provider.VerifyCheckOutError(result, selectedDocument, Localization.FileAsNewVersion_ErrorMessage, d => string.Format(Localization.FileAsNewVersion_Locked, d.WebDavName, d.CheckoutName, d.CheckoutDate.Value.ToLocalTime())),
                    result.Exception);
                return;
            }

            // With a null result this only happens when the user cancelled the extension prompt,
            // so no upload took place.
            if (nameChanged == null)
            {
                // changing the attributes afterwards was skipped
                return;
            }

            try
            {
                // Published before the attribute editor opens, whether or not the name was
                // changed.
                _eventAggregator.GetEvent<API.Events.ElementDocumentContentChangedEvent>().Publish(_uiStateInstance.SelectedHierarchyElement);
                // if the user changed the name of the document, we want to change it back afterwards,
                // so we open the name change command.
                ICommandAction command = _uiStateInstance.PluginManagerInstance.commandActionPlugins.GetPluginByName(DocumentEditAttributesCommand);
                if (command == null)
                {
                    WpfStuff.Error(string.Format(Localization.FileAsNewVersion_CommandNotFoundFormat, DocumentEditAttributesCommand));
                    return;
                }

                // The instance from the plugin manager gets the same provider and UI state, so it
                // sees the same selection.
                command.Initialize(_provider, _uiStateInstance, _eventAggregator);
                if (command.CanExecute())
                {
                    command.Execute();
                }
            }
            catch (Exception ex)
            {
                // Any exception from publishing or from the other command is shown here and not
                // passed back to Execute.
                WpfStuff.Error(Localization.FileAsNewVersion_ErrorMessage, ex);
            }
        }

        private string QueryUserForNewContent(HierarchyDocument selectedDocument)
        {
            if (selectedDocument == null)
            {
                return null;
            }

            _log.Debug("Creating fileupload dialog with the extension {Extension}", selectedDocument.Extension);
            // A single-file dialog preset to the document's extension, with the filter built from
            // the localized format.
            OpenFileDialog openFileDialog = new()
            {
                Multiselect = false,
                DefaultExt = selectedDocument.Extension,
                Filter = string.Format(Localization.FileAsNewVersion_FiterFormat, selectedDocument.Extension),
                Title = Localization.FileAsNewVersion_Tile,
            };

            bool? dialogResult = openFileDialog.ShowDialog();
            // ShowDialog returns false or null when closed without confirming; both count as an
            // abort.
            if (dialogResult ?? false)
            {
                _log.Debug("The dialog returned a positive result: {FileName}", openFileDialog.FileName);
                return openFileDialog.FileName;
            }

            // user aborted
            _log.Debug("The dialog was closed with: {Result}", dialogResult?.ToString() ?? "<null>");
            return null;
        }

        /// <summary>
        /// Returns (null, null) if the extension prompt was cancelled, (flag, null) after a
        /// successful upload, and (null, provider result) after a failed upload.
        /// </summary>
        private async Task<(bool? nameChanged, TaskResult result)> UploadFileAsNewContent(string filePathToNewContent, HierarchyDocument existingDocument)
        {
            string filename = Path.GetFileName(filePathToNewContent);
            string fileExt = Path.GetExtension(filePathToNewContent);
            _log.Debug("Starting to upload {FilePathToNewContent} as a new version.", filePathToNewContent);
            bool? nameChanged = VerifyForChangedExtension(existingDocument, filename, fileExt);
            if (nameChanged == null)
            {
                return (null, null);
            }

            // After a Yes at the prompt, the document object already carries the new name and
            // extension at this point.
            HierarchyProviderResult createResult = await _provider.Document_ModifyContentAndAttributesAsync(existingDocument, filePathToNewContent);
            if (createResult.IsSuccess)
            {
                _log.Debug("Finished uploading {FilePathToNewContent} as a new version.", filePathToNewContent);
                return (nameChanged.Value, null);
            }
            _log.Error(createResult.Exception, "Could not upload the file to cyroRel.");
            return (null, createResult);
        }

        /// <summary>
        /// Returns false when the extensions match or the user keeps the old name, true when the
        /// user accepts the new one, and null on Cancel or when the box is closed. For example,
        /// ".PDF" against ".pdf" counts as unchanged and shows no prompt.
        /// </summary>
        private bool? VerifyForChangedExtension(HierarchyDocument existingDocument, string fileName, string fileExt)
        {
            if (string.Equals(existingDocument.Extension, fileExt, StringComparison.InvariantCultureIgnoreCase))
            {
                // no change
                return false;
            }

            switch (MessageBox.Show($"{string.Format(Localization.FileAsNewVersion_NewExtensionFormat, existingDocument.WebDavName, existingDocument.Extension, fileName, fileExt)}",
                Localization.FileAsNewVersion_NewExtensionTitle,
                MessageBoxButton.YesNoCancel,
                MessageBoxImage.Question))
            {
                case MessageBoxResult.Yes:
                    // Changes the passed document in place, before the upload uses it.
                    existingDocument.WebDavName = fileName;
                    existingDocument.Extension = fileExt;
                    return true;
                case MessageBoxResult.No:
                    return false;
                default:
                    // user aborted
                    return null;
            }
        }

        public bool CanExecute()
        {
            _log.Debug("CanExecute started.");
            // Zero or two selected documents both give false.
            bool canExcute = _uiStateInstance.SelectedDocuments.Count == 1;
            _log.Debug("CanExecute finished.");
            return canExcute;
        }

        public bool ShouldBeVisible()
        {
            return true; // The visibility is also covered by CanExecute method thus avoiding it here.
        }

        public List<CommandActionItem> GetItems()
        {
            // Offers no sub-items.
            return null;
        }

        /// <summary>
        /// Logger tagged with this class as its source context.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<FileAsNewVersionCommandAction>();
    }
}
