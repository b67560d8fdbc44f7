/*
 * Saves the folder structure under the currently selected hierarchy element as a folder template,
 * and is exported through MEF as a command action. Initialize must run first: it stores the
 * provider, UI state and event aggregator, and takes the builders for both template APIs from one
 * FolderTemplateFactory. Execute picks a path by FolderTemplateHelper.NewFolderTemplateApi. Each
 * path collects existing template names, shows a TemplateEditor dialog over a blank template,
 * turns the selected folder into a template element, and builds the final template from the dialog
 * values. The new path sends it to the provider; the Obsolete-marked path appends it to the loaded
 * list and saves the whole list through UIFolderTemplateLoader.
 */
using System;
using cyroRel.Utils;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;
using Prism.Events;
using Prism.Mvvm;
using Serilog;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
	/// <summary>
	/// Command action to save a <see cref="FolderTemplate"/> from a specific folder
	/// for the current user.
	/// </summary>
	[Export(typeof(cyroRel.API.Plugins.ICommandAction))]
	[ExportMetadata("Name", "SaveFolderTemplateCommandAction")]
	[ExportMetadata("Description", "Plugin that allows users to save a folder structure as a template.")]
	public class SaveCommandAction : BindableBase, cyroRel.API.Plugins.ICommandAction
	{
		private static readonly ILogger _log
			= Log.ForContext<SaveCommandAction>();

		/// <summary>
		/// Constant returned by CommandVerb.
		/// </summary>
		private const string VERB = "SaveFolderTemplate";

		/// <summary>
		/// Set only by Initialize; Execute returns early while it is null, but CanExecute and
		/// ShouldBeVisible read it directly, so Initialize must run before them.
		/// </summary>
		private IUIStateService _uiStateInstance;
		private IHierarchyProvider _provider;
		private IEventAggregator _eventAggregator;

		/// <summary>
		/// Turns the selected hierarchy element into the recursive element tree that becomes the
		/// template's folder content; both API paths use it.
		/// </summary>
		private IHierarchyElementRecursiveBuilder _hierarchyElementRecursiveBuilder;
		/// <summary>
		/// Builds new-API templates twice per run: once blank to seed the dialog, then from the
		/// dialog's values.
		/// </summary>
		private IFolderTemplateCreator _folderTemplateCreator;

		#region Old FolderTemplateApi Properties

		/// <summary>
		/// Obsolete-API members are filled only by ObsoleteInitialize and read only by
		/// ExecuteOldApi and the helpers it calls.
		/// </summary>
		[Obsolete("old FolderTempaltes!")]
		private IFolderTemplateBuilder _folderTemplateBuilder { get; set; }

		[Obsolete("old FolderTempaltes!")]
		private IFolderTemplateUtils _folderTemplateUtils { get; set; }

		[Obsolete("old FolderTempaltes!")]
		private cyroRel.API.FolderTemplates.IFolderTemplateLoader _folderTemplateLoader { get; set; }

		[Obsolete("old FolderTempaltes!")]
		private IUIFolderTemplateLoader _uiLoader { get; set; }

		#endregion

		[Obsolete("Replaced by cyroRel.API.IconPaths.IconPathRoot")]
		protected string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";


		public SaveCommandAction()
		{
		}

		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			_uiStateInstance = UIStateInstance;
			_provider = provider;
			_eventAggregator = EventAggregator;

			// One factory, built on the same provider, supplies the builders for both APIs.
			FolderTemplateFactory factory = new FolderTemplateFactory(provider);

			_hierarchyElementRecursiveBuilder = factory.HierarchyElementRecursiveBuilder;
			_folderTemplateCreator = factory.FolderTemplateCreator;

			// The obsolete members are set on every call whatever the flag says, so Execute can
			// take either path without initialising again.
			ObsoleteInitialize(factory);
		}

		[Obsolete("old FolderTemplates!")]
		private void ObsoleteInitialize(FolderTemplateFactory factory)
		{
			_folderTemplateUtils = factory.FolderTemplateUtils;
			_folderTemplateLoader = factory.FolderTemplateLoader;
			_folderTemplateBuilder = factory.FolderTemplateBuilder;
			// Wraps the factory's loader so that loads and saves run behind a progress window.
			_uiLoader = new UIFolderTemplateLoader(_folderTemplateLoader);
		}

		public string CommandVerb => VERB;

		public string CommandOption { get; set; }

		public object CommandParam { get; set; }


		public void Execute()
		{
			// Without UI state or a selected element format the command does nothing.
			if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
				return;

			// The flag is read on every call, so the chosen path can change between executions.
			if (FolderTemplateHelper.NewFolderTemplateApi)
			{
				ExecuteNewApi();
				return;
			}

			ExecuteOldApi();
		}

		private void ExecuteNewApi()
		{
			// Blocks until the names of existing templates for the same site and hierarchy are
			// read back (without element structure); they are handed to the editor's view model.
			string[] templateNames = AsyncHelpers.RunSync(() =>
				FolderTemplateHelper.GetNewFolderTemplateNamesForSameSiteAndHierarchy(
					_uiStateInstance,
					_provider,
					FolderTemplateReadBackSettings.NecessaryDataWithoutElementStructure));

			// A blank template carrying only the selected folder's WebDavName seeds the editor
			// fields.
			var newTemplate = _folderTemplateCreator.Build(
				name: null,
				description: null,
				folder: null,
				targetFolderName: _uiStateInstance.SelectedHierarchyElement.WebDavName,
				targetUsers: null,
				owners: null);

			var viewModel = new NewTemplateEditorViewModel(_provider, newTemplate, templateNames);

			var dialog = new TemplateEditor(true, viewModel);
			// ShowDialog returns a nullable bool and GetValueOrDefault maps null to false, so
			// cancelling or closing the window ends the command without saving.
			if (!dialog.ShowDialog().GetValueOrDefault())
				return;

			// The element tree is built only after the user confirms; a null result (already
			// logged) ends the command without saving.
			var te = CreateTemplateElement();
			if (te == null)
				return;

			// Target users and owners are mapped to their RecipientById values.
			var newFolderTemplate = _folderTemplateCreator.Build(
				name: viewModel.TargetName,
				description: viewModel.TargetDescription,
				folder: te,
				targetFolderName: viewModel.TargetFolderName,
				targetUsers: viewModel.TargetUsers.Select(u => u.RecipientById).ToList(),
				owners: viewModel.TargetOwners.Select(u => u.RecipientById).ToList());

			_log.Debug("Saving FolderTemplate {TargetName}", viewModel.TargetName);

			var result = AsyncHelpers.RunSync(() =>
				_provider.CreateFolderTemplate(
					template: newFolderTemplate,
					readBack: FolderTemplateReadBackSettings.ClippingInformation));

			// A failed call rethrows its exception; a call that succeeds but reports any status
			// other than Created also throws, with the status in the message.
			if (result.IsFailure)
				throw result.Exception;

			if (result.Result.Status != FolderTemplateResultStatus.Created)
				throw new Exception($"Could not create template! Status={result.Result.Status}");

			var firstReturned = result.Result?.Templates?.FirstOrDefault();
			var clippingInfo = result.Result?.ClippingInfo;
		}

		[Obsolete("old FolderTempaltes!")]
		private void ExecuteOldApi()
		{
			// Item1 is the scope passed to SaveTemplates, Item2 the template list that gets the
			// new template appended, and Item3 goes to the view model in place of the new path's
			// name list.
			var values = FolderTemplateHelper.GetOldFolderTemplateNamesForSameSiteAndHierarchy(
				_uiStateInstance,
				_provider,
				_uiLoader,
				_folderTemplateUtils,
				Parent);

			var newTemplate = _folderTemplateBuilder.Build(
				name: null,
				description: null,
				folder: null,
				targetFolderName: _uiStateInstance.SelectedHierarchyElement.WebDavName,
				targetUsers: null,
				owners: null);

			var viewModel = new OldTemplateEditorViewModel(_provider, newTemplate, values.Item3);

			var dialog = new TemplateEditor(true, viewModel);
			if (!dialog.ShowDialog().GetValueOrDefault())
				return;

			var te = CreateTemplateElement();
			if (te == null)
				return;

			var newFolderTemplate = _folderTemplateBuilder.Build(
					name: viewModel.TargetName,
					description: viewModel.TargetDescription,
					folder: te,
					targetFolderName: viewModel.TargetFolderName,
					targetUsers: viewModel.TargetUsers.Select(u => u.RecipientById).ToList(),
					owners: viewModel.TargetOwners.Select(u => u.RecipientById).ToList());

			_log.Debug("Saving FolderTemplate {TargetName}", viewModel.TargetName);

			// The obsolete API writes the whole list, so the new template is appended and all
			// templates are saved together under a progress window owned by the main window.
			values.Item2.Add(newFolderTemplate);
			_uiLoader.SaveTemplates(values.Item1, values.Item2, Parent);
		}

		/// <summary>
		/// Returns null instead of throwing when the tree cannot be built, after logging the
		/// folder's ItemUri; both callers treat null as "stop".
		/// </summary>
		private HierarchyElementRecursive? CreateTemplateElement()
		{
			try
			{
				return AsyncHelpers.RunSync(
					() => _hierarchyElementRecursiveBuilder.CreateTemplateElement(_uiStateInstance.SelectedHierarchyElement));
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Failed to create a template from folder {ItemUri}",
						_uiStateInstance.SelectedHierarchyElement.ItemUri);
				return null;
			}
		}

		[Obsolete("Replaced by cyroRel.API.IconPaths.IconPathFromElementType(elementType)")]
		protected string IconPathFromElementType(ElementType elementType)
		{
			return IconPaths.IconPathFromElementType(elementType);
		}

		public bool CanExecute()
		{
			var selectedElement = _uiStateInstance.SelectedHierarchyElement;
			if (selectedElement == null)
				return false;

			// Enabled only when the selected element's ElementType value is greater than Root.
			return (selectedElement.ElementType > ElementType.Root);
		}

		public bool ShouldBeVisible()
		{
			// Visible only when the selection is a valid folder item URI that is also a
			// global-site folder.
			return Stuff.IsValidFolderItemUri(_uiStateInstance) &&
						 Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _provider);
		}

		public List<CommandActionItem>? GetItems()
		{
			return null;
		}

		/// <summary>
		/// Null when there is no current Application; used as the owner of the obsolete-API
		/// progress windows.
		/// </summary>
		private Window Parent => Application.Current?.MainWindow;
	}
}
