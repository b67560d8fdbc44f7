/*
 * Runs the "DocAttributes" classification plugin against a single document. The constructor finds
 * the plugin, builds a FakeUiState that selects the parent hierarchy element and element format,
 * and initializes the plugin with it. UpdateDocument copies the file to a new temp folder and
 * points the document's ItemUri at the copy while the plugin's create-new control is requested. It
 * then deletes the copy and restores the ItemUri.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Web.Domain;
using cyroRel.Web.EnterpriseServices.Helpers;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Serilog;
using System;
using System.IO;

namespace cyroRel.Web.EnterpriseServices.Helpers
{
	public interface IDocAttributesPluginHelper
	{
		IUIStateService UIStateInstance { get; }

		void UpdateDocument(string path, string filename, HierarchyDocument document);
	}

	public class DocAttributesPluginHelper : IDocAttributesPluginHelper
	{
		private static readonly ILogger _logger = Log.ForContext<DocAttributesPluginHelper>();

		private readonly FakeUiState _fakeUiState;
		private readonly IHierarchyProvider _provider;
		private readonly IClassification _plugin;

		private readonly HierarchyElement _parentHierarchyElement;
		private readonly ElementFormat _elementFormat;

		public IUIStateService UIStateInstance => _fakeUiState;

		public DocAttributesPluginHelper(IHierarchyProvider provider, HierarchyElement parentHierarchyElement, ElementFormat elementFormat, IPlugins plugins)
		{
			_provider = provider;
			_parentHierarchyElement = parentHierarchyElement;
			_elementFormat = elementFormat;

			// If the lookup returns null, the constructor logs and throws, so no helper exists
			// without a plugin.
			_plugin = plugins.PluginManager.classificationPlugins.GetPluginByName("DocAttributes");
			if (_plugin == null)
			{
				_logger.LogError(LoggingEvents.CreateNewDocument, "Cannot load DocAttributes from PluginManager");
				throw new ArgumentException("Cannot load DocAttributes from PluginManager");
			}

			// The selected-document collections start empty, and both the document format and the
			// element format are set to the same elementFormat.
			_fakeUiState = new FakeUiState
			{
				PluginManagerInstance = plugins.PluginManager,
				SelectedElementFormat = elementFormat,
				SelectedHierarchyElement = parentHierarchyElement,
				SelectedDocuments = new(),
				SelectedDocumentsItemUris = new(),
				SelectedDocumentFormat = elementFormat,
				SelectedHierarchySiteType = HierarchySiteType.Main
			};

			_fakeUiState.SelectedHierarchyElementItemURI = new ItemURI(parentHierarchyElement.ItemUri);
			_fakeUiState.SelectedHierarchyElementStringItemUri = parentHierarchyElement.ItemUri;

			// Initialize receives the fully populated state and a fresh EventAggregator, so the
			// state must be complete before this call.
			_plugin.Initialize(provider, _fakeUiState, new EventAggregator());
		}

		public void UpdateDocument(string path, string filename, HierarchyDocument document)
		{
			if (_plugin == null)
			{
				_logger.LogError(LoggingEvents.CreateNewDocument, "Cannot load DocAttributes from PluginManager");
				throw new ArgumentException("Cannot load DocAttributes from PluginManager");
			}

			var originalItemUri = document.ItemUri;
			string? tmpFilePath = null;
			string? tmpDir = null;
			try
			{
				// The copy keeps the file name so the plugin sees the original extension; it is
				// placed in its own temp folder so calls with the same file name do not collide.
				tmpDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
				Directory.CreateDirectory(tmpDir);
				tmpFilePath = Path.Combine(tmpDir, filename);
				File.Copy(path, tmpFilePath, true);

				// During the plugin call the document carries the temp copy's path as its ItemUri.
				document.ItemUri = tmpFilePath;
				_plugin.GetCreateNewControl(_parentHierarchyElement, _elementFormat, document);
			}
			finally
			{
				// The finally block runs even if the copy or the plugin call throws. It removes
				// the temp folder with its contents and puts back the caller's original ItemUri.
				File.Delete(tmpFilePath!); // Delete file in temp
				Directory.Delete(tmpDir!, true);
				document.ItemUri = originalItemUri;
			}
		}
	}
}
