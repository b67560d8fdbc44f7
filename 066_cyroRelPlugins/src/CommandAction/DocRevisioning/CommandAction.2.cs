/*
 * Offers document revisioning commands for a single selected document whose format carries an
 * "AttributeFlow" plugin. Initialize must run first, since it stores the UI state, hierarchy
 * provider and event aggregator that every other member reads. GetItemsAsync gates on CanExecute
 * and ShouldBeVisible, then builds two menu items: one to create a working copy and one to open a
 * configuration dialog. ShouldBeVisible caches the element format in a field that the item
 * callbacks later read. Creating a working copy duplicates the document, then listens for an
 * item-created event so it can link the new item back to the original.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.API.WCF.Exceptions;
using cyroRel.Plugins.Helpers;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using Prism.Mvvm;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    /// <summary>
    /// The MEF export attributes let a host discover this class as an ICommandAction and identify
    /// it by its Name metadata.
    /// </summary>
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocRevisioningCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to manage the Revisioning attributes.")]
    // plug-in needs to inherit BindableBase to respond ICommandAction interface
    public class CommandAction : BindableBase, ICommandAction, ICommandActionGetItemsAsync
    {
        #region Constructors

        public const string VERB = "DocRevisioning";

        public CommandAction()
        {

        }

        #endregion

        #region ICommandAction

        /// <summary>
        /// Nothing here checks for null, so CanExecute and the other members throw
        /// NullReferenceException if they run before Initialize.
        /// </summary>
        public void Initialize(cyroRel.API.IHierarchyProvider provider, cyroRel.API.IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _hierarchyProvider = provider;
            _eventAggregator = EventAggregator;
        }

        public string CommandVerb => VERB;

        public string CommandOption { get; set; }

        public object CommandParam { get; set; }


        /// <summary>
        /// The work runs through the Execute delegates of the items that GetItemsAsync returns, not
        /// through this method.
        /// </summary>
        public void Execute()
        {
        }
        #endregion

        private IUIStateService _uiStateInstance;
        private IEventAggregator _eventAggregator;
        private IHierarchyProvider _hierarchyProvider;
        /// <summary>
        /// Set by ShouldBeVisible and read later by CreateCanExecute and the Configure callback, so
        /// it holds whichever format was evaluated most recently.
        /// </summary>
        private ElementFormat _elementFormat;
        /// <summary>
        /// Static, so it holds the token of the latest pending subscription of every instance; each
        /// handler removes its own subscription.
        /// </summary>
        private static SubscriptionToken s_itemCreatedEventToken;


        public bool CanExecute()
        {
            // A null selection list gives false, and so does a selection of two or more documents.
            return _uiStateInstance.SelectedDocuments != null && _uiStateInstance.SelectedDocuments.Count == 1;
        }

        public bool ShouldBeVisible()
        {
            // // Check if format has revisioning plugin 
            if (_uiStateInstance.SelectedHierarchyElementItemURI == null)
            {
                return false;
            }

            // The document's own format takes priority, and the element format is used only when
            // there is none.
            _elementFormat = _uiStateInstance.SelectedDocumentFormat;
            if (_elementFormat == null)
            {
                _elementFormat = _uiStateInstance.SelectedElementFormat;
            }

            // This check only looks for the presence of the plugin, while CreateCanExecute asks
            // for GetFirstEnabledPlugin, so the menu can appear while Create stays disabled.
            if (_elementFormat == null
                || _elementFormat.Plugins == null || _elementFormat.Plugins.Count <= 0
                || _elementFormat.Plugins.GetFirstPlugin("AttributeFlow") == null)
            {
                return false;
            }

            return true;
        }


        public List<CommandActionItem> GetItems()
        {
            // The synchronous path never produces items: it returns null when CanExecute fails and
            // an empty list otherwise.
            return !CanExecute() ? null : new List<CommandActionItem>();
        }

        public async Task<List<CommandActionItem>> GetItemsAsync()
        {
            // Returns null when not exactly one document is selected, and an empty list when the
            // format lacks the plugin.
            if (!CanExecute())
            {
                return null;
            }

            var items = new List<CommandActionItem>();
            if (!ShouldBeVisible())
            {
                return items;
            }

            // The list is returned only after this task is awaited, so no two threads touch it at
            // once.
            await Task.Run(() =>
            {
                items.Add(new CommandActionItem
                {
                    IsEnabled = true,
                    Header = Plugins.WPF.Localization.DocRevisioning_CreateWorkingCopy,
                    CanExecute = CreateCanExecute,
                    Execute = CreateExecute
                });

                items.Add(new CommandActionItem
                {
                    IsEnabled = true,
                    Header = Plugins.WPF.Localization.DocRevisioning_Configure,
                    CanExecute = () => _hierarchyProvider.Security_IsAllowed(_uiStateInstance.SelectedHierarchyElementItemURI.ToString(), Nornenia.Security.FolderRights.Configure),
                    Execute = () => ConfigureExecute(_hierarchyProvider, _elementFormat)
                });
            });

            return items;
        }


        #region ClassificationTab functions

        private bool CreateCanExecute()
        {
            // Enabled only when the document's status attribute equals the name of the last
            // revision step, ignoring case. With steps "Draft" and "Released", a status of
            // "released" gives true.
            if (_uiStateInstance.SelectedDocuments.Count == 1)
            {
                var plugin = _elementFormat.Plugins.GetFirstEnabledPlugin("AttributeFlow");
                if (plugin != null)
                {
                    var revisionSettings = new RevisionConfig(plugin.PluginConfig);

                    var documentStatus = _uiStateInstance.SelectedDocuments.First().GetStatusAttribute(_elementFormat, revisionSettings.AttributeName);
                    // A null status gives false. When there are no steps, LastOrDefault gives null
                    // and the comparison also gives false.
                    if (documentStatus != null && string.Equals(documentStatus, revisionSettings.RevisionSteps.LastOrDefault()?.StepName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private async void CreateExecute()
        {
            if (_uiStateInstance.SelectedDocuments.Count != 1)
            {
                return;
            }

            var document = _uiStateInstance.SelectedDocuments.First();

            // Stored as a string before duplication so the handler can use it as the link's source
            // item.
            var originalDocItemUri = document.ItemUri.ToString();


            HierarchyResultIDAndFingerprint result;

            try
            {
                // An exception or an unsuccessful result ends the command without any message to
                // the user.
                result = HierarchyProvider.Api.Document_Duplicate(document, null, null, false);
            }
            catch (Exception)
            {
                return;
            }

            if (!result.Result.IsSuccess)
            {
                return;
            }

            // Declared before the lambda so the handler can unsubscribe with the token that
            // Subscribe assigns afterwards.
            SubscriptionToken itemCreatedEventToken = null;
            // The handler treats the URI from the next item-created event as the new copy and
            // links it to the original with a semantic link.
            var itemCreatedEventSubscriber = new Action<ItemURI>((newDocItemUri) =>
            {
                try
                {
                    _hierarchyProvider.ItemLink_CreateAsync(document.WebDavName, newDocItemUri, originalDocItemUri, ItemLinkType.Semantic);
                }
                catch (Exception)
                {
                }
                finally
                {
                    // unsubscribe from created event
                    _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(itemCreatedEventToken);
                    // The static field is cleared only if it still holds this call's token, so a
                    // newer pending subscription stays recorded.
                    if (s_itemCreatedEventToken == itemCreatedEventToken)
                    {
                        s_itemCreatedEventToken = null;
                    }
                }
            });

            // subscribe to created event
            itemCreatedEventToken = _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(itemCreatedEventSubscriber, true);
            s_itemCreatedEventToken = itemCreatedEventToken;

            // Sends the original's WebDAV name as the WEBDAV_NAME attribute in the recalculation
            // for the duplicated item, result.Value.
            var webDavNameAttributeValue = new List<KeyValuePair<string, object>> { new KeyValuePair<string, object>(BasicAttributeNames.WEBDAV_NAME, document.WebDavName) };
            var recalcWebDavname = await HierarchyProvider.Api.Document_RecalcAsync(webDavNameAttributeValue, result.Value);
        }

        #endregion


        #region RevisioningConfig functions

        /// <summary>
        /// Static, so it works from the format it is given. Without a Registration setting it shows
        /// a warning and stops; otherwise the modal dialog blocks until closed.
        /// </summary>
        public static void ConfigureExecute(IHierarchyProvider hierarchyProvider, ElementFormat elementFormat)
        {
            var regSetting = elementFormat.GetSetting(DocumentField.Registration);
            if (regSetting == null)
            {
                MessageBox.Show(Plugins.WPF.Localization.DocRevisioning_NotExisting, "Error", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            var vm = new RevisioningConfigWindowViewModel(hierarchyProvider, elementFormat);
            var wnd = new RevisioningConfigWindow(vm);

            wnd.ShowDialog();
        }

        #endregion

    }
}
