using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.FolderTemplates;
using cyroRel.Plugins.Helpers;
using cyroRel.Resources;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
	/// <summary>
	/// This command saves the selected folder structure as a folder template.
	/// </summary>
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "SaveFolderTemplateCommandAction")]
	[ExportMetadata("Description", "Plugin that allows users to save a folder structure as a template.")]
	public class SaveCommandAction : BindableBase, ICommandAction
	{
		#region Class Members

		private static readonly ILog _log = LogManager.GetLogger();

		// ITEM VARIABLES - For display info and action switching.
		private const string VERB = "SaveFolderTemplate";

		private IUIStateService _uiStateInstance;
		private IHierarchyProvider _provider;
		private IEventAggregator _eventAggregator;
		private IFolderTemplateUtils _folderTemplateUtils;
		private IFolderTemplateLoader _folderTemplateLoader;
		private IUIFolderTemplateLoader _uiLoader;
		private IFolderTemplateBuilder _folderTemplateBuilder;

		#endregion Class Members

		#region Constructor
		public SaveCommandAction() : base()
		{
		}
		#endregion

		#region ICommandAction Implementation

		/// <summary>
		/// Called when a command is Initialized.
		/// Required for plugin architecture.
		/// </summary>
		/// <param name="provider">The IHierarchy Provider.</param>
		/// <param name="UIStateInstance">The IUIState Instance for determining what element is selected.</param>
		/// <param name="EventAggregator">Event aggregator for subscribing to various events.</param>
		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			// The host calls this before Execute; until then the fields are null and Execute
			// returns at its first check.
			_uiStateInstance = UIStateInstance;
			_provider = provider;
			_eventAggregator = EventAggregator;

			var factory = new FolderTemplateFactory(provider);
			_folderTemplateUtils = factory.FolderTemplateUtils;
			_folderTemplateLoader = factory.FolderTemplateLoader;
			_uiLoader = new UIFolderTemplateLoader(_folderTemplateLoader);
			_folderTemplateBuilder = factory.FolderTemplateBuilder;
		}

		/// <summary>
		/// Returns the Command Verb that corresponds to this Command Action/
		/// This exists due to the nature of how we route through menu actions/commands.
		/// Required for plugin architecture.
		/// </summary>
		public string CommandVerb { get { return VERB; } }

		/// <summary>
		/// Defines the Command Option to be used by the core system when the system checks RegistryKeys Command Options under a specific verb.
		/// This is Core Functionality.
		/// Required for plugin architecture.
		/// </summary>
		/// <value>The command option.</value>
		public string CommandOption { get; set; }

		/// <summary>
		/// Defines the Command Parameter that will be used by the core system.
		/// This exists due to the nature of how thick clients interact with WebDav, we needed a place to submit additional data.
		/// Required for plugin architecture.
		/// </summary>
		/// <value>The command param.</value>
		public object CommandParam { get; set; }

		/// <summary>
		/// Implementation that determines what to do when the command item is selected.
		/// </summary>
		public void Execute()
		{
			if (_uiStateInstance is null || _uiStateInstance.SelectedElementFormat is null) return;

			var uriInfos = new UriInfos(_uiStateInstance, _provider);
			var allTemplates = _uiLoader.GetTemplates(uriInfos, Parent);
			// A null result from the loader ends the command without opening the editor.
			if (allTemplates is null) return;

			// Only templates of the same site and hierarchy go to the editor. The new template has
			// no name yet, so none is excluded.
			var allOtherTemplates = allTemplates.Where(a => _folderTemplateUtils.IsSameSiteAndHierarchy(a, uriInfos)).ToArray();

			// The initial template carries only the folder name of the selected item; name,
			// description, structure and recipients come from the dialog. The selected element
			// must be a HierarchyItem, or the cast throws.
			var dialog = new TemplateEditor(
				_provider,
				isNew: true,
				initialTemplate: _folderTemplateBuilder.Build(
					name: null,
					description: null,
					element: null,
					targetFolderName: ((Nornenia.Unify.Common.HierarchyItem)_uiStateInstance.SelectedHierarchyElement).WebDavName,
					users: null,
					owners: null),
				otherTemplates: allOtherTemplates);

			var result = dialog.ShowDialog();
			if (result == true)
			{
				FolderTemplates.HierarchyElementRecursive templateElement;
				try
				{
					// Execute is synchronous, so reading the folder structure blocks the calling
					// thread until it is done, with no way to cancel. On failure the error is
					// logged and nothing is saved.
					templateElement =
						AsyncHelpers.RunSync(() =>
							_folderTemplateBuilder.CreateTemplateElement(_uiStateInstance.SelectedHierarchyElement, CancellationToken.None));
				}
				catch (System.Exception ex)
				{
					_log.Error($"Failed to create a template from folder {((HierarchyItem)_uiStateInstance.SelectedHierarchyElement).ItemUri}", ex);
					return;
				}

				// The new template is appended to the full loaded list and that whole list is
				// saved, so templates of other sites and hierarchies stay.
				allTemplates.Add(_folderTemplateBuilder.Build(
					name: dialog.TargetName,
					description: dialog.TargetDescription,
					element: templateElement,
					targetFolderName: dialog.TargetFolderName,
					users: dialog.TargetUsers.Select(u => u.RecipientById).ToList(),
					owners: dialog.TargetOwners.Select(u => u.RecipientById).ToList()));

				_log.DebugFunc(() => $"Saving FolderTemplate {dialog.TargetName.ToStringEx()}");

				_uiLoader.SaveTemplates(uriInfos, allTemplates, Parent);
			}
		}

		protected string IconPathRoot = "pack://application:,,,/cyroRel.Resources;Component/Icons/";
		/// <summary>
		/// Maps each hierarchy level to its icon. The root uses a 16 pixel image, and any other
		/// type yields an empty string.
		/// </summary>
		protected string IconPathFromElementType(ElementType elementType)
		{
			switch (elementType)
			{
				case ElementType.et3LEVEL02_32:
					return IconPathRoot + "LEVEL02_32.png";
				case ElementType.et5LEVEL04_32:
					return IconPathRoot + "LEVEL04_32.png";
				case ElementType.et2LEVEL01_32:
					return IconPathRoot + "LEVEL01_32.png";
				case ElementType.et6LEVEL05_32:
					return IconPathRoot + "LEVEL05_32.png";
				case ElementType.et4LEVEL03_32:
					return IconPathRoot + "LEVEL03_32.png";
				case ElementType.et1ROOT:
					return IconPathRoot + "root_globalsites_16.png";
				default:
					return "";
			}
		}
		#endregion ICommandAction Implementation

		/// <summary>
		/// Determines whether this instance can be executed.
		/// Required for plugin architecture, Core Functionality.
		/// </summary>
		public bool CanExecute()
		{
			Nornenia.Unify.Common.HierarchyElement selectedItem = _uiStateInstance.SelectedHierarchyElement;
			if (selectedItem is null) return false;

			// Relies on the order of ElementType: only types after et1ROOT qualify, so the root
			// itself cannot be saved as a template.
			return selectedItem.ElementType > ElementType.et1ROOT;
		}

		/// <summary>
		/// Determines whether the command item should be displayed for the specific element or hierarchy element.
		/// Required for plugin architecture, Core Functionality.
		/// </summary>
		public bool ShouldBeVisible()
		{
			// Both checks must hold for the menu entry to appear.
			return _uiStateInstance.IsValidFolderItemUri() && _uiStateInstance.IsGlobalSiteFolderItemUri(_provider);
		}

		/// <summary>
		/// Used in the case that this IComandAction is a submenu item, can return null if it is not required for your implementation of ICommandAction.
		/// Required for plugin architecture.
		/// </summary>
		public List<CommandActionItem> GetItems()
		{
			// This command has no submenu.
			return null;
		}

		#region Local Functions

		/// <summary>
		/// Gets the parent window based on the current application.
		/// </summary>
		/// <value>The parent window.</value>
		private System.Windows.Window Parent
		{
			get
			{
				// Null when there is no application or main window; the loader receives it as the
				// owner window.
				return Application.Current?.MainWindow;
			}
		}
		#endregion Local Functions
	}
}
