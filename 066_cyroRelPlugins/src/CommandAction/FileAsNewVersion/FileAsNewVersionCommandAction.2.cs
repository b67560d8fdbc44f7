using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Plugins.WPF;
using cyroRel.Plugins.WPF.WpfHelpers;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using Path = System.IO.Path;

namespace cyroRel.Plugins.CommandAction.FileAsNewVersion;

/// <summary>
/// Plugin that opens the file selector to upload a new version of the file.
/// </summary>
[Export(typeof(ICommandAction))]
[ExportMetadata("Name", "FileAsNewVersionCommandAction")]
[ExportMetadata("Description", "Plugin add a file from the hard disk to the selected file as a new version.")]
public class FileAsNewVersionCommandAction : BindableBase, ICommandAction
{
	private const string VERB = "FileAsNewVersion";
	private const string DocumentEditAttributesCommand = "DocumentEditAttributesCommandAction";

	private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.CommandAction.FileAsNewVersion.FileAsNewVersionCommandAction");
	private IUIStateService _uiStateInstance;
	private IHierarchyProvider _provider;
	private IEventAggregator _eventAggregator;

	public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
	{
		_uiStateInstance = UIStateInstance;
		_provider = provider;
		_eventAggregator = EventAggregator;
	}

	/// <summary>
	/// Return the command verb.
	/// </summary>
	public string CommandVerb => VERB;

	/// <summary>
	/// Custom command option (since 5.3)
	/// Contains optional data delimited by question marks
	/// </summary>
	public string CommandOption { get; set; }

	/// <summary>
	/// custom command parameter
	/// Parametrizable command
	/// are called with CommandState and HierarchyItemName
	/// the resulting data is published into the CommandParam (since version 5.3)
	/// </summary>
	public object CommandParam { get; set; }

	/// <summary>
	/// Main command. Opens the file selector and passes the task to upload the new version of the file.
	/// </summary>
	public void Execute()
	{
		// Takes the first selected document; CanExecute only allows exactly one selected document.
		_log.DebugFunc(() => "Execute started.");
		HierarchyDocument selectedDocument = _uiStateInstance.SelectedDocuments?.FirstOrDefault();
		// The message lambda dereferences the document, so this assumes a selection exists
		// whenever debug logging is on.
		_log.DebugFunc(() => $"FileAsNewVersion called for the document '{selectedDocument.WebDavName}' '{selectedDocument.ItemUri}'");

		// Blocks the calling thread until the dialog, upload and follow-up edit command have
		// finished.
		AsyncHelpers.RunSync(() => ExecuteAsync(selectedDocument));
		_log.Debug("Execute finished.");
	}
	private async Task ExecuteAsync(HierarchyDocument selectedDocument)
	{
		string filePathToNewContent = QueryUserForNewContent(selectedDocument);
		if (filePathToNewContent == null) return;

		var (extChanged, result) = await UploadFileAsNewContent(filePathToNewContent, selectedDocument);
		// A non-null result means the upload failed; the message may name who holds the checkout
		// and since when, in local time.
		if (result != null)
		{
			WpfStuff.Error(await _provider.VerifyCheckOutError(result, selectedDocument, Localization.FileAsNewVersion_ErrorMessage,
					(d) => string.Format(Localization.FileAsNewVersion_Locked, d.WebDavName, d.CheckoutName, d.CheckoutDate.Value.ToLocalTime())),
				result.Exception);
			return;
		}

		// A null flag means no upload happened, because the user cancelled the extension prompt.
		if (extChanged == null) return;
		
		try
		{
			// Other views are told the content changed, then the attribute editor opens so
			// attributes can be checked against the new file.
			_eventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(_uiStateInstance.SelectedHierarchyElement);
			var plugin = _uiStateInstance.PluginManagerInstance.commandActionPlugins.GetPluginByName(DocumentEditAttributesCommand);
			if (plugin == null)
			{
				WpfStuff.Error(string.Format(Localization.FileAsNewVersion_CommandNotFoundFormat, DocumentEditAttributesCommand));
				return;
			}

			// The looked-up plugin is initialised here with this command's services before its
			// CanExecute is checked.
			plugin.Initialize(_provider, _uiStateInstance, _eventAggregator);
			if (plugin.CanExecute())
			{
				plugin.Execute();
			}
		}
		catch (Exception e)
		{
			WpfStuff.Error(Localization.FileAsNewVersion_ErrorMessage, e);
		}
	}

	private string QueryUserForNewContent(HierarchyDocument selectedDocument)
	{
		// Returns null, which callers take as cancel, when nothing is selected or the dialog is
		// not confirmed.
		if (selectedDocument == null) return null;
		_log.DebugFunc(() => $"Creating fileupload dialog with the extension '{selectedDocument.Extension}'");
		var dlg = new OpenFileDialog
		{
			Multiselect = false,
			DefaultExt = selectedDocument.Extension,
			Filter = string.Format(Localization.FileAsNewVersion_FiterFormat, selectedDocument.Extension),
			Title = Localization.FileAsNewVersion_Tile
		};

		// Show open file dialog box
		bool? result = dlg.ShowDialog();

		// Process open file dialog box results
		if (result is true)
		{
			_log.DebugFunc(() => $"The dialog returned a positive result: {dlg.FileName}");
			return dlg.FileName;
		}

		_log.DebugFunc(() => $"The dialog was closed with: {(result == null ? "<null>" : $"{result}")}");
		return null;
	}

	/// <summary>
	/// extChanged is null when nothing was uploaded; result is non-null only when the upload itself
	/// failed.
	/// </summary>
	private async Task<(bool? extChanged, TaskResult result)> UploadFileAsNewContent(string filePathToNewContent, HierarchyDocument existingDocument)
	{
		string fileName = Path.GetFileName(filePathToNewContent);
		string ext = Path.GetExtension(filePathToNewContent);
		// Save document 
		_log.DebugFunc(() => $"Starting to upload '{filePathToNewContent}' as a new version.");

		// The extension prompt comes before the upload so that cancelling leaves the document
		// untouched.
		var nameChanged = VerifyForChangedExtension(existingDocument, fileName, ext);
		if (nameChanged is not { })
			return (null, null);
		
		var result = await _provider.Document_ModifyContentAndAttributesAsync(existingDocument, filePathToNewContent);
		if (result.OperationResult == HierarchyProviderOperationResult.Success)
		{
			_log.DebugFunc(() => $"Finished uploading '{filePathToNewContent}' as a new version.");
			return (nameChanged.Value, null);
		}

		_log.ErrorFunc(() => $"Could not upload the file to cyroRel.: {result.Exception?.Message}");
		return (null, result);
	}

	/// <summary>
	/// Returns false when extensions match ignoring case, as with ".PDF" and ".pdf"; otherwise true
	/// for Yes, false for No and null for Cancel or close.
	/// </summary>
	private bool? VerifyForChangedExtension(HierarchyDocument existingDocument, string fileName, string fileExt)
	{
		if (string.Equals(existingDocument.Extension, fileExt, StringComparison.InvariantCultureIgnoreCase))
		{
			return false;
		}

		
		switch (MessageBox.Show(string.Format(Localization.FileAsNewVersion_NewExtensionFormat, existingDocument.WebDavName, existingDocument.Extension, fileName, fileExt),
			        Localization.FileAsNewVersion_NewExtensionTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question))
		{
			case MessageBoxResult.Yes:
				// On Yes, the name and extension on the document object are replaced before the
				// upload so it goes out under the new file's name.
				existingDocument.WebDavName = fileName;
				existingDocument.Extension = fileExt;
				return true;
			case MessageBoxResult.No:
				return false;
			default:
				return null;
		}
	}

	/// <summary>
	/// This method returns a flag which indicates whether the action can be executed or not.
	/// </summary>
	/// <returns>Flag wether te ICommandAction can be executed or not</returns>
	public bool CanExecute()
	{
		_log.Debug("CanExecute started.");

		// Allow only one file!!
		// Refresh only makes sense for exactly one file since all attributes would be overwritten.
		bool canExecute = _uiStateInstance.SelectedDocuments.Count == 1;

		_log.Debug("CanExecute finished.");
		return canExecute;
	}

	/// <summary>
	/// Return flag if this command should be visible or not.
	/// </summary>
	public bool ShouldBeVisible()
	{
		return true;
	}

	/// <summary>
	/// This method returnes the executable Item's.
	/// </summary>
	/// <returns>Action Items</returns>
	public List<CommandActionItem> GetItems()
	{
		return null;
	}
}
