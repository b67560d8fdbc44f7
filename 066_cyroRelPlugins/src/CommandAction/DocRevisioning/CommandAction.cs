/*
 * Supplies a document-revisioning submenu for the host's command menu, exported through MEF as an
 * ICommandAction. Initialize must run first, since every check reads the stored UI state service
 * and hierarchy provider. GetItemsAsync first requires CanExecute (exactly one selected document)
 * and then ShouldBeVisible. ShouldBeVisible also caches the selected element format in
 * _elementFormat, and the two menu items built afterwards read that cached format whenever the
 * host evaluates or runs them. The Configure item opens a modal dialog through the static
 * ConfigureExecute, while the Create item is enabled only for a document in the last revision
 * step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.AttributeFlow;
using cyroRel.Plugins.Helpers;
using cyroRel.Plugins.WPF;

using Nornenia.Security;
using Nornenia.Unify.Common;
using Prism.Events;
using Prism.Mvvm;



namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    using Localization = cyroRel.Plugins.WPF.Localization;
	[Export(typeof(cyroRel.API.Plugins.ICommandAction))]
	[ExportMetadata("Name", "DocRevisioningCommandAction")]
	[ExportMetadata("Description", "Plugin that allows users to manage the Revisioning attributes.")]
	public partial class CommandAction : BindableBase, cyroRel.API.Plugins.ICommandAction, cyroRel.API.Plugins.ICommandActionGetItemsAsync
	{
		public const string VERB = "DocRevisioning";

		private IUIStateService _uiStateInstance;
		private IEventAggregator _eventAggregator;
		private IHierarchyProvider _hierarchyProvider;
		private ElementFormat _elementFormat;
		private static SubscriptionToken s_itemCreatedEventToken;

        public CommandAction()
		{
		}

        /// <summary>
        /// Initializes the command action.
        /// </summary>
        /// <param name="provider">The hierarchy provider.</param>
        /// <param name="uiStateInstance">The UI state.</param>
        /// <param name="EventAggregator">The event aggregator.</param>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _hierarchyProvider = provider;
            _eventAggregator = EventAggregator;
        }
		
        /// <summary>
        /// Gets the Action Verb
        /// </summary>
        public string CommandVerb
        {
            get { return VERB; }
        }

        public string CommandOption { get; set; }

        public object CommandParam { get; set; }

        /// <summary>
        /// Executes this command action.
        /// </summary>
        public void Execute()
		{
		}

        /// <summary>
        /// Checks if Execute method can be invoked
        /// </summary>
        /// <returns>
        /// true if it can be invoked otherwise false.
        /// </returns>
        public bool CanExecute()
		{
			// A null selection, and a selection of zero or of several documents, both give false:
			// the revision items act on one document at a time.
			if (_uiStateInstance.SelectedDocuments == null || _uiStateInstance.SelectedDocuments.Count != 1)
				return false;

			return true;
		}

		public bool ShouldBeVisible()
		{
            if (_uiStateInstance.SelectedHierarchyElementItemURI == null)
                return false;

            // The document format is preferred, and the element format is used only when there is
            // no document format. The result stays in _elementFormat for the menu item callbacks.
            _elementFormat = _uiStateInstance.SelectedDocumentFormat;

            if (_elementFormat == null)
                _elementFormat = _uiStateInstance.SelectedElementFormat;

            // Visible only when the format has an AttributeFlow plugin. Here the plugin need not
            // be enabled; CreateCanExecute checks that separately.
            return _elementFormat != null && _elementFormat.Plugins != null && _elementFormat.Plugins.Count > 0 && _elementFormat.Plugins.GetFirstPlugin("AttributeFlow") != null;
        }

		/// <summary>
		/// Gets the items for submenus of the action.
		/// </summary>
		public List<CommandActionItem> GetItems()
		{
			// The synchronous path gives an empty list when one document is selected and null
			// otherwise; the actual entries come only from GetItemsAsync.
			if (CanExecute())
				return new List<CommandActionItem>();

			return null;
		}

		public async Task<List<CommandActionItem>> GetItemsAsync()
		{
			// Null and the empty list below are different results: null means the selection does
			// not fit, and empty means the format has no AttributeFlow plugin.
			if (!CanExecute())
				return null;

			List<CommandActionItem> items = new List<CommandActionItem>();

			if (!ShouldBeVisible())
				return items;

			// The Configure item checks Modify rights on the selected hierarchy element each time
			// its CanExecute is called, not once when the list is built.
			await Task.Run(() =>
			{

				// create a revision
				items.Add(new CommandActionItem() { IsEnabled = true, Header = Localization.DocRevisioning_CreateWorkingCopy, CanExecute = CreateCanExecute, Execute = CreateExecute });

				// configure the revisions
				items.Add(new CommandActionItem()
				{
					IsEnabled = true
					,Header = Localization.DocRevisioning_Configure
					,CanExecute = () => _hierarchyProvider.Security_IsAllowed(_uiStateInstance.SelectedHierarchyElementItemURI.ToString(), FolderRights.Modify)
					,Execute = () => ConfigureExecute(_hierarchyProvider, _elementFormat) }
					);
			});

			return items;
		}

		/// <summary>
		/// True only for one selected document whose status attribute equals the last revision step
		/// name, ignoring case. The attribute is named by the enabled plugin's RevisionConfig. For
		/// example, with steps Draft, Review and Released, status "released" gives true and
		/// "Review" gives false. With no steps the name is null, so the result is false. It relies
		/// on _elementFormat, which ShouldBeVisible sets.
		/// </summary>
		private bool CreateCanExecute()
		{
            if (_uiStateInstance.SelectedDocuments.Count != 1)
                return false;

            var plugin = _elementFormat.Plugins.GetFirstEnabledPlugin("AttributeFlow");

            if (plugin == null)
                return false;

            var configuration = new RevisionConfig(plugin.PluginConfig);
            var attributeValue = cyroRel.Plugins.Helpers.Stuff.GetStatusAttribute(_uiStateInstance.SelectedDocuments.First(), _elementFormat, configuration.AttributeName);

            if (attributeValue == null || !string.Equals(attributeValue, configuration.RevisionSteps.LastOrDefault()?.StepName, StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

			return true;
        }

        /// <summary>
        /// If the format has no Revision field setting, it shows a warning and returns. Otherwise
        /// it blocks on the modal configuration window until the user closes it.
        /// </summary>
        public static void ConfigureExecute(IHierarchyProvider hierarchyProvider, ElementFormat elementFormat)
        {
            // revision attribute does not exist. Can you configure then.
            if (elementFormat.GetSetting(DocumentField.Revision) == null)
            {
                MessageBox.Show(cyroRel.Plugins.WPF.Localization.DocRevisioning_NotExisting, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            new RevisioningConfigWindow(new RevisioningConfigWindowViewModel(hierarchyProvider, elementFormat)).ShowDialog();
        }
    }
}
