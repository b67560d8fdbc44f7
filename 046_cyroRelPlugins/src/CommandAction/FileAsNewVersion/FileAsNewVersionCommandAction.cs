using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Helpers;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using static cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Plugins.CommandAction.FileAsNewVersion;

/// <summary>
/// Command action that uploads a local file as a new version of the single selected document, then
/// opens attribute editing for it.
/// </summary>
[Export(typeof(ICommandAction))]
[ExportMetadata("Name", "FileAsNewVersionCommandAction")]
[ExportMetadata("Description",
    "Plugin add a file from the hard disk to the selected file as a new version.")]
public class FileAsNewVersionCommandAction : BindableBase, ICommandAction
{
    private const string VERB = "FileAsNewVersion";
    private const string DocumentEditAttributesCommand = "DocumentEditAttributesCommandAction";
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

    public string CommandVerb => VERB;

    public string CommandOption { get; set; }

    public object CommandParam { get; set; }

    public void Execute()
    {
        _log.DebugFunc(() => "Execute started.");
        var selectedDocument = _uiStateInstance.SelectedDocuments?.FirstOrDefault();

        _log.DebugFunc(() =>
            $"FileAsNewVersion called for the document '{selectedDocument.WebDavName}' '{selectedDocument.ItemUri}'");

        // The upload is async but Execute is synchronous, so it blocks here until the dialog,
        // upload and follow-up command are done.
        RunSync(() => doExecute(selectedDocument));
        _log.Debug($"Execute finished.");
    }

    private async Task doExecute(HierarchyDocument selectedDocument)
    {
        // Returns null when nothing is selected or the dialog is not confirmed; in both cases
        // nothing is uploaded.
        var file = queryUserForNewContent(selectedDocument);

        if (file == null)
            return;

        try
        {
            var updated = await uploadFileAsNewContent(file, selectedDocument);
            // Null means the user cancelled at the extension prompt, so no event is published and
            // no attribute editing opens.
            if (updated == null) return;

            // Published before attribute editing so that listeners see the new content first.
            _eventAggregator.GetEvent<ElementDocumentContentChangedEvent>()
                .Publish(_uiStateInstance.SelectedHierarchyElement);

            var commandAction = _uiStateInstance.PluginManagerInstance
                .commandActionPlugins.GetPluginByName(DocumentEditAttributesCommand);
            if (commandAction == null)
            {
                Stuff.Error(string.Format(Localization.FileAsNewVersion_CommandNotFoundFormat,
                    DocumentEditAttributesCommand));
                return;
            }

            // The looked-up plugin gets the same provider, UI state and aggregator, so it works on
            // the same selection.
            commandAction.Initialize(_provider, _uiStateInstance, _eventAggregator);
            if (commandAction.CanExecute()) commandAction.Execute();
        }
        catch (Exception ex)
        {
            Stuff.Error(Localization.FileAsNewVersion_ErrorMessage, ex);
        }
    }

    /// <summary>
    /// Look for an updated document to upload to cyroRel which provides a new version of the given documents.
    /// </summary>
    /// <param name="selectedDocument">The latest document to get new content</param>
    /// <returns>The filename of a new file to upload or null, if no file was provided.</returns>
    private string queryUserForNewContent(HierarchyDocument selectedDocument)
    {
        if (selectedDocument == null)
            return null;
        
        _log.DebugFunc(() => $"Creating fileupload dialog with the extension '{selectedDocument.Extension}'");
        // The filter and default extension come from the current document, but the user can still
        // pick a file with another extension, which verifyForChangedExtension handles.
        var dlg = new OpenFileDialog
        {
            // Set filter for file extension and default file extension 
            Multiselect = false, DefaultExt = selectedDocument.Extension,
            Filter = string.Format(Localization.FileAsNewVersion_FiterFormat, selectedDocument.Extension),
            Title = Localization.FileAsNewVersion_Tile
        };
        var result = dlg.ShowDialog();
        // ShowDialog returns bool?, so only an explicit true counts as a confirmed choice.
        if (result == true)
        {
            _log.DebugFunc(() => $"The dialog returned a positive result: {dlg.FileName}");
            return dlg.FileName;
        }

        _log.DebugFunc(() => $"The dialog was closed with: {(result == null ? "<null>" : $"{result}")}");
        return null;
    }

/// <summary>
/// Upload the given file as a new version of the given document.
/// </summary>
/// <param name="filePathToNewContent">The filename for the new file</param>
/// <param name="existingDocument">The document to upload the new file as a new version under.</param>
/// <returns>True, if the name/extension got changed, false if not, null if the process got cancelled.</returns>
/// <exception cref="Exception">If the upload failed</exception>
    private async Task<bool?> uploadFileAsNewContent(string filePathToNewContent, HierarchyDocument existingDocument)
    {
        var fileName = System.IO.Path.GetFileName(filePathToNewContent);
        var fileExt = System.IO.Path.GetExtension(filePathToNewContent);

        _log.DebugFunc(() => $"Starting to upload '{filePathToNewContent}' as a new version.");
        // Must run before the upload: it may rename the document, and the caller must be able to
        // cancel before anything changes.
        var nameChanged = verifyForChangedExtension(existingDocument, fileName, fileExt);
        if (nameChanged == null)
            return null;

        var result = await _provider.Document_ModifyContentAndAttributesAsync(existingDocument,
            filePathToNewContent);
        if (result.OperationResult == HierarchyProviderOperationResult.Success)
        {
            _log.DebugFunc(() => $"Finished uploading '{filePathToNewContent}' as a new version.");
            return nameChanged.Value;
        }

        _log.ErrorFunc(() => $"Could not upload the file to cyroRel.: {result.Exception?.Message}");
        // Reached on any result other than Success.
        throw result.Exception;
    }

    /// <summary>
    /// Checks for a changed extension and asks the user to confirm the change.
    /// </summary>
    /// <param name="existingDocument">The existing document to upload the new file as a new version</param>
    /// <param name="fileName">The filename to use</param>
    /// <param name="fileExt">The file extension to check for change</param>
    /// <returns><c>null</c> if the user wants to cancel the operation or <c>true</c>/<c>false</c> if name/extension got changed or not.</returns>
    private bool? verifyForChangedExtension(HierarchyDocument existingDocument, string fileName, string fileExt)
    {
        // The comparison is case-sensitive, so ".PDF" against ".pdf" counts as a change and
        // prompts the user.
        if (existingDocument.Extension == fileExt)
            return false;

        switch (MessageBox.Show(string.Format(Localization.FileAsNewVersion_NewExtensionFormat,
                    existingDocument.WebDavName, existingDocument.Extension, fileName,
                    fileExt), Localization.FileAsNewVersion_NewExtensionTitle,
                MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
        {
            // On Yes the document object is changed in place before the upload, so the new name
            // and extension go with the content.
            case MessageBoxResult.Yes:
                // both file name and extension changes
                existingDocument.WebDavName = fileName;
                existingDocument.Extension = fileExt;
                return true;
            case MessageBoxResult.No:
                // no change
                return false;
        }

        // Cancel, or closing the box, falls through to null and aborts the whole operation.
        return null;
    }

    public bool CanExecute()
    {
        _log.Debug($"CanExecute started.");
        // Exactly one document must be selected; Execute uses only the first.
        var selectedCount = _uiStateInstance.SelectedDocuments.Count;

        var result = selectedCount == 1;
        _log.Debug($"CanExecute finished.");
        return result;
    }

    public bool ShouldBeVisible()
    {
        return true;
    }

    private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(FileAsNewVersionCommandAction));

    /// <summary>
    /// The command offers no sub-items.
    /// </summary>
    public List<CommandActionItem> GetItems()
    {
        return null;
    }

    #endregion
}
