/*
 * Handles a document dropped to create a new element. It copies or downloads the document into a
 * new temporary folder. It then looks up the configured element format and opens a classification
 * window to create a folder named after the document. While that window is open it records the URI
 * of the created item through a HierarchyItemCreatedEvent subscription. Once the dialog is
 * confirmed, it uploads the temporary file as a new version into that folder. Initialize must run
 * first, because every later step reads the provider and event aggregator it stores; the other
 * interface members return null or the input unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.DDE;
using Serilog;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;

namespace cyroRel.Forms.Classification.Plugins.DocInNewFolder
{
	// Exported through MEF as an IClassification, with Name and Description metadata attached to
	// the export.
	[Export(typeof(IClassification))]
	[ExportMetadata("Name", "DocInNewFolder")]
	[ExportMetadata("Description", "Plugin that will create a new Folder when dropping a Document, and later archive the Document into it.")]
#pragma warning disable MA0048 // File name must match type name
#pragma warning disable MEN022 // Internal or synchronization naming convention violation
	public class ViewModel : IClassification, INotifyPropertyChanged
	{
		/// <summary>
		/// Set by an as-cast in Initialize, so it stays null when the provider passed in is not a
		/// HierarchyProvider; downloads, the cache folder and element-format lookups all go through
		/// it.
		/// </summary>
		private HierarchyProvider _hierarchyProvider;
		private IUIStateService _uiStateInstance;
		private Prism.Events.IEventAggregator _eventAggregator;
		private static readonly ILogger _log = Log.ForContext<ViewModel>();

		/// <summary>
		/// Resolved from CommonService on every access rather than stored.
		/// </summary>
		private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

		/// <summary>
		/// Must be called before GetCreateNewControl or GetConfigWindow, since both read the fields
		/// set here.
		/// </summary>
		public void Initialize(IHierarchyProvider provider, IUIStateService uiStateInstance, Prism.Events.IEventAggregator eventAggregator)
		{
			_hierarchyProvider = provider as HierarchyProvider;
			_uiStateInstance = uiStateInstance;
			_eventAggregator = eventAggregator;
		}

		public object? GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return null;
		}

		public object? GetEditAttributesControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			return null;
		}

		/// <summary>
		/// Returns null for anything that is not a document and false otherwise; the folder dialog
		/// and upload run on after this returns, because CreateFolder's task is started but not
		/// awaited.
		/// </summary>
		public object? GetCreateNewControl(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem)
		{
			if(hierarchyItem is not HierarchyDocument)
      {
        // The is-not pattern is also true for null, which is why the item is read with
        // null-conditional access here.
        _log.Debug("ignoring for {WebDavName} {ItemUri}", hierarchyItem?.WebDavName, hierarchyItem?.ItemUri);
        return null;
      }

			// retrieve configured element format via settings
			var currentConfig = GetPluginConfiguration(elementFormat);

			// load document to temporary location
			var tempFile = LoadDocument(hierarchyItem);
			// A null path means the download failed and the failure message has already been
			// shown.
			if (tempFile == null) return false;
      
      // The folder is named after the document without its extension, e.g. a document "Report.pdf"
      // gives a folder "Report".
      CreateFolder(parentHierarchyElement, hierarchyItem, currentConfig, Path.GetFileNameWithoutExtension(hierarchyItem.WebDavName), tempFile);
			return false;
		}

		private Config GetPluginConfiguration(ElementFormat elementFormat)
		{
			// Reads this plugin's stored settings from the element format and wraps them in a
			// Config.
			var pluginInfo = elementFormat.GetPluginInfo(this);
			return new Config(pluginInfo.PluginConfig);
		}

		/// <summary>
		/// Returns the path of a local copy of the document, or null when the download fails.
		/// </summary>
		private string? LoadDocument(HierarchyItem hierarchyItem)
		{
			var tempFile = CreateTempFolderAndGetTempFilePath(hierarchyItem);
			// URIs with the item scheme prefix (compared case-insensitively) are downloaded
			// through the provider; any other URI is treated as a file-system path and copied.
			if (hierarchyItem.ItemUri.StartsWith("nornenia-item://", StringComparison.OrdinalIgnoreCase))
			{
				// RunSync blocks the calling thread until the asynchronous download finishes.
				var result = AsyncHelpers.RunSync(() => _hierarchyProvider.Document_DownloadAsync(hierarchyItem.ItemUri, tempFile));
        if (result.IsFailure)
				{
					var msg = string.Format(Localization.DocInNewFolder_ErrorRetrievingFileFormat, hierarchyItem.ItemUri);
					_log.Error(msg);
					MessageBoxHelper.ShowFailure(msg);
					return null;
				}
				_log.Debug("LoadDocument LoadDocument downloaded {ItemUri} to {TempFile}", hierarchyItem.ItemUri, tempFile);
			}
			else
			{
				// File.Copy does not overwrite, but the target folder was just created, so the
				// name cannot already exist there.
				File.Copy(hierarchyItem.ItemUri, tempFile);
        _log.Debug("LoadDocument copied {ItemUri} to {TempFile}", hierarchyItem.ItemUri, tempFile);
			}
			
			return tempFile;
		}

		/// <summary>
		/// Each call makes a new folder under the cache folder, named by a GUID in "N" format (32
		/// hex digits, no hyphens), so the file keeps its original WebDavName without clashing with
		/// other drops.
		/// </summary>
		private string CreateTempFolderAndGetTempFilePath(HierarchyItem hierahchyItem)
		{
			// create temporary folder
			var tempPath = Path.Combine(_hierarchyProvider.Configuration.CacheFolder, Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(tempPath);
			// get temporary filename
			return Path.Combine(tempPath, hierahchyItem.WebDavName);
		}

		private async Task CreateFolder(HierarchyElement parentHierarchyElement, HierarchyItem hierarchyItem, Config currentConfig, string name, string tempFile)
		{
			// get element format by id
			var elementFormatFromConfig = await LoadElementFormatFromConfig(currentConfig, parentHierarchyElement);
			// Errors were already logged and shown by LoadElementFormatFromConfig.
			if (elementFormatFromConfig == null) return;
			// subscribe item added event
			Nornenia.Unify.CommonItemURI.ItemURI? newItemUri = null;
			// The subscription is made before the window opens, so the creation event for the new
			// folder is not missed; each event overwrites newItemUri with the latest URI.
			var subtoken = _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(itemUri => newItemUri = itemUri, true);
      var classificationWindow = new Controls.Classification.ClassificationWindow(null);
      Helper.SetWindowOwner(classificationWindow);
			_log.Debug("CreateFolder creating folder {Name}...", name);
			classificationWindow.StartNewElement(parentHierarchyElement, elementFormatFromConfig, name, elementFormatFromConfig.Id, elementFormatFromConfig.ElementType);
			// The callback runs when the window closes. It unsubscribes first, so later creations
			// cannot replace the captured URI. It continues only when the dialog result is true;
			// false or null ends the flow.
			MainViewModel.ShowClassificationWindow(classificationWindow, resultClassification =>
			{
				_eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(subtoken);
				if (!resultClassification.GetValueOrDefault()) return;

        try
				{
					// CreateDocument_Done is started without being awaited, so the callback
					// returns as soon as the upload task begins.
					CreateDocument_Done(parentHierarchyElement, elementFormatFromConfig, hierarchyItem, newItemUri, tempFile);
        }
        catch
				{
          // ignored
				}
			});
		}

		/// <summary>
		/// Returns the element format to use for the new folder, or null after reporting an error.
		/// </summary>
		private async Task<ElementFormat?> LoadElementFormatFromConfig(Config currentConfig, HierarchyElement parentHierarchyElement)
		{
			var getElementFormatTask = await _hierarchyProvider.ElementFormat_GetByIdAsync(currentConfig.ElementFormatId);
			if (getElementFormatTask.IsFailure || getElementFormatTask.Result == null)
			{
				ViewModel._log.Error(getElementFormatTask.Exception, "While getting elementFormat by id");
				MessageBoxHelper.ShowFailure(Localization.Error_Cannot_Continue);
				return null;
			}
            
			var elementFormat = getElementFormatTask.Result;
      // Format id 0 means the element type comes from the config. If the config type is Undefined,
      // it falls back to the first child type the parent allows; a null list gives Undefined.
      if (currentConfig.ElementFormatId == 0)
			{
				if (currentConfig.ElementType == ElementType.Undefined)
				{
					var allowedChildTypes = ElementFormatInfoRetriever.AllowedChildTypes(parentHierarchyElement.ElementType);
					// FirstOrDefault on an empty list yields the default value of ElementType.
					elementFormat.ElementType = allowedChildTypes != null ? allowedChildTypes.FirstOrDefault() : ElementType.Undefined;

				}
				else elementFormat.ElementType = currentConfig.ElementType;
			}
      // Whichever path set the type, an Undefined result stops the flow with an error message.
      if (elementFormat.ElementType == ElementType.Undefined)
      {
				ViewModel._log.Error("While getting elementType: Config(ElementFormatId={ConfigElementFormatId}, ElementType={ConfigElementType}), elementFormat.ElementType={ElementType}", currentConfig.ElementFormatId, currentConfig.ElementType, elementFormat.ElementType);
				MessageBoxHelper.ShowFailure(Localization.Error_Cannot_Continue);
				return null;
      }
			return elementFormat;
		}

		private async Task CreateDocument_Done(HierarchyElement parentHierarchyElement, ElementFormat elementFormat, HierarchyItem hierarchyItem, Nornenia.Unify.CommonItemURI.ItemURI? newChildFolderUri, string tempFile)
		{
			// No creation event was captured while the dialog was open, so there is no folder to
			// upload into.
			if (newChildFolderUri == null) return;
			// refresh parent
			_eventAggregator.GetEvent<TreeItemUriRefresh>().PublishUpdateItem(parentHierarchyElement.ItemUri, newChildFolderUri.ShortUrl);
			// prepare new merged file to version
			var fileNames = new List<string>{ tempFile };
			// The new version's Description field is set to the original document name.
			var attributes = new List<KeyValuePair<string, object>>
			                 {
				                 new(elementFormat.GetDocumentFieldCommonName(DocumentField.Description), hierarchyItem.WebDavName)
			                 }.AsReadOnly();
			// merge
			var selectedItems = DataObjectEx.CreateItemList(fileNames);
			// The list holds only the temp file, so index 0 is that file; its FileName is reset
			// from the temp path's name to the WebDavName.
			selectedItems[0].FileName = hierarchyItem.WebDavName;
			// get new hierarchyItem
			var getElementTask = await _hierarchyProvider.Element_GetAsync((string)newChildFolderUri);
			if (getElementTask.IsFailure)
      {
				ViewModel._log.Error(getElementTask.Exception, "While trying to get new created Element");
				MessageBoxHelper.ShowFailure("Error, cannot retrieve new Folder for archiving the new document.");
				return;
      }
			var dropTargetElement = getElementTask.Result;
			_log.Debug("CreateDocument_Done uploading document {TempFile} to {ItemUri}...", tempFile, dropTargetElement.ItemUri);
			var dataObject = new DataObjectEx(selectedItems.ToArray(), false);
			// Uploads the temp file into the new folder as a new version, passing the Description
			// attribute built above.
			MainViewModel.ExecuteNewFNUVersion(dataObject, dropTargetElement, deleteSource: null, "", attributes);
		}

		/// <summary>
		/// The plugin stores no classification data of its own, so the item is passed back
		/// unchanged.
		/// </summary>
		public HierarchyItem? SaveClassification(HierarchyItem hierarchyItem)
		{
			return hierarchyItem;
		}

		public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
		{
			// When no settings are stored yet, a default Config is converted and saved into
			// pluginInfo before the window is built.
			if (pluginInfo.PluginConfig == null) pluginInfo.PluginConfig = new Config().ConvertToPluginConfig();

			var cw = new ConfigWindow(_hierarchyProvider, elementFormat);
			// The window is its own binding source, so its XAML binds to its own properties such
			// as PluginConfig.
			cw.DataContext = cw;
			cw.PluginConfig = pluginInfo.PluginConfig;
			return cw;
		}

		public string? IconPathForFormat(ElementFormat elementFormat, string ItemUri)
		{
			return null;
		}

		public string? IconOverlayPathForFormat(ElementFormat elementFormat, string ItemUri)
		{
			return null;
		}

		public event PropertyChangedEventHandler? PropertyChanged;
	}
}
