/*
 * A plugin exported through MEF that offers two menu items for one selected document whose element
 * format lists an "AttributeFlow" plugin: create a working copy and configure revisioning.
 * Initialize must run before any other member, because they all read the services it stores.
 * ShouldBeVisible caches the effective element format in _elementFormat, and the item delegates
 * built by GetItemsAsync read it later. Creating a working copy checks the document out, writes
 * revision attributes, and locks the checked-out item. It then subscribes to the next item-created
 * event so the copy can be linked back to the original.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.Helpers;
using Nornenia.Security;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.DocRevisioning
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocRevisioningCommandAction")]
    [ExportMetadata("Description", "Plugin that allows users to manage the Revisioning attributes.")]
    public class CommandAction : Prism.Mvvm.BindableBase, ICommandAction, ICommandActionGetItemsAsync
    {
        public const string VERB = "DocRevisioning";
        private IUIStateService _uiStateInstance;
        private Prism.Events.IEventAggregator _eventAggregator;
        private IHierarchyProvider _hierarchyProvider;
        /// <summary>
        /// Set only by ShouldBeVisible. CreateCanExecute and CreateExecute read its Plugins without
        /// a null check, so they depend on ShouldBeVisible having found a non-null format.
        /// </summary>
        private Nornenia.Unify.Common.ElementFormat _elementFormat;
        /// <summary>
        /// Static, so it holds the token of the latest pending link subscription across all
        /// instances; each handler removes its own subscription.
        /// </summary>
        private static Prism.Events.SubscriptionToken itemCreatedEventToken;

        public CommandAction()
        {
        }

        /// <summary>
        /// Members called before this dereference null fields; for example, CanExecute would throw
        /// a NullReferenceException.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _hierarchyProvider = provider;
            _eventAggregator = EventAggregator;
        }

        #region ICommandAction (VERB)
        public string CommandVerb
        {
            get { return VERB; }
        }
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }

        /// <summary>
        /// Does nothing itself; the work is done by the delegates on the items returned from
        /// GetItemsAsync.
        /// </summary>
        public void Execute()
        {
        }

        /// <summary>
        /// The command can be executed when exactly one document is selected.
        /// </summary>
        public bool CanExecute()
        {
            if(_uiStateInstance.SelectedDocuments != null && _uiStateInstance.SelectedDocuments.Count == 1)
            {
                return true;
            }
            return false;

        }
        #endregion ICommandAction (VERB)

        /// <summary>
        /// Besides answering, this refreshes _elementFormat, which later item delegates use. The
        /// plugin name is compared ignoring case, so "attributeflow" also matches.
        /// </summary>
        public bool ShouldBeVisible()
        {

            if (_uiStateInstance.SelectedHierarchyElementItemURI == null)
            {
                return false;
            }

            // The format of the selected document takes precedence, and the selected element's
            // format is the fallback.
            _elementFormat = _uiStateInstance.SelectedDocumentFormat ;
            if (_elementFormat == null)
            {
                _elementFormat = _uiStateInstance.SelectedElementFormat;
            }

            if (_elementFormat != null && _elementFormat.Plugins != null && _elementFormat.Plugins.Count > 0)
            {
                var plugin = _elementFormat.Plugins.FirstOrDefault(p => String.Compare(p.PluginName, "AttributeFlow", true) == 0);
                return plugin != null;
            }
                       
            return false;
        }
        /// <summary>
        /// The synchronous path never yields items: it returns null when the command can't execute
        /// and an empty list otherwise.
        /// </summary>
        public List<CommandActionItem> GetItems()
        {
            if (CanExecute() == false)
                return null;

            return new List<CommandActionItem>();
            
        }
        /// <summary>
        /// Returns null rather than an empty list when the selection is not exactly one document,
        /// and an empty list when the AttributeFlow plugin is absent.
        /// </summary>
        public async Task<List<CommandActionItem>> GetItemsAsync()
        {
            if (CanExecute() == false)
                return null;

            List<CommandActionItem> ret = new List<CommandActionItem>();

            if (ShouldBeVisible() == false)
            {
                return ret;
            }

            //async call here
            await Task.Run(() =>
            {
                ret.Add(new CommandActionItem()
                {
                    IsEnabled = true,
                    Header = Localization.DocRevisioning_CreateWorkingCopy,
                    CanExecute = CreateCanExecute,
                    Execute = CreateExecute
                });

                ret.Add(new CommandActionItem()
                {
                    IsEnabled = true,
                    Header = Localization.DocRevisioning_Configure,
                    CanExecute = () =>
                    {
                        // Evaluated each time the item's CanExecute is queried, so rights changes
                        // take effect without rebuilding the items.
                        var hasAdminRights = _hierarchyProvider.Security_IsAllowed(_uiStateInstance.SelectedHierarchyElementItemURI.ToString(), FolderRights.SetProperties);
                        return hasAdminRights;
                    },
                    Execute = () => { ConfigureExecute(_hierarchyProvider, _elementFormat); }
                });

            });
            return ret;
           
        }

        /// <summary>
        /// True only when exactly one document is selected, the AttributeFlow plugin is enabled,
        /// and the document's status attribute matches the last revision step's name. The match
        /// ignores case: if the last step is "Released", a status of "released" passes.
        /// </summary>
        private bool CreateCanExecute()
        {
            if (_uiStateInstance.SelectedDocuments.Count == 1)
            {

                var plugin = _elementFormat.Plugins.FirstOrDefault(p => String.Compare(p.PluginName, "AttributeFlow", true) == 0);
                if(plugin != null && plugin.IsEnabled)
                {
                    var revisionConfig = new RevisionConfig(plugin.PluginConfig);

                    var value = Plugins.Helpers.Stuff.GetStatusAttribute(_uiStateInstance.SelectedDocuments.First(), _elementFormat, revisionConfig.AttributeName);
                    // Last() requires the configuration to contain at least one revision step.
                    if(value != null && value.Equals(revisionConfig.RevisionSteps.Last().StepName, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return true;
                    }
                }                
            }

            return false;
        }

        private async void CreateExecute()
        {
            if (_uiStateInstance.SelectedDocuments.Count == 1)
            {
                var plugin = _elementFormat.Plugins.FirstOrDefault(p => String.Compare(p.PluginName, "AttributeFlow", true) == 0);
                if (plugin != null && plugin.IsEnabled)
                {
                    var revisionConfig = new RevisionConfig(plugin.PluginConfig);

                    // ReturnValue is treated as the URI of the checked-out item. The steps below
                    // run only if it is non-null, progress was reported, and the error level is
                    // not Error.
                    var newDocItemUri = await _hierarchyProvider.CheckOut(_uiStateInstance.SelectedDocuments.First());
                    if(newDocItemUri.ReturnValue != null && newDocItemUri.Progress != null && newDocItemUri.Progress.ErrorLevel != ResultStatus.Error)
                    {
                        //create a link with the original document
                        var document = _uiStateInstance.SelectedDocuments.First();
                        // Kept for the link that the event handler creates later.
                        string originalDocItemUri = document.ItemURI;
                        // This attribute write and the two SetValuesAsync calls target the
                        // selected document's WebDavName, not the URI returned by CheckOut.
                        await _hierarchyProvider.AddToAttributeListAsync(document.WebDavName, HierarchyExtentions.CreateHierarchyItemTypeAttributes(HierarchyItemType.Document));
                        await _hierarchyProvider.SetValuesAsync(document.WebDavName, new List<KeyValuePair<string, object>>()
                        {
                            new KeyValuePair<string, object>(HierarchyItemAttribute.Type, HierarchyItemType.Document)
                        });

                        // Federated accounts record UsernameRoot as the steward; other accounts
                        // record Username.
                        var username = _hierarchyProvider.Account.Federation != null ? _hierarchyProvider.Account.Federation.UsernameRoot : _hierarchyProvider.Account.Username;
                        var revObjectId = document.AttributeValuePairs.LookupValue(Nornenia.Unify.Common.Attribute.RevisionObjectId);
                        // The working copy restarts at the first revision step with the current
                        // time, this user as steward, the reminder cleared, and a reference to the
                        // original. The remaining revision fields are copied from the document,
                        // and a localized suffix is appended to its description.
                        List<KeyValuePair<string, object>> revisionValues = new List<KeyValuePair<string, object>>()
                        {
                            new(revisionConfig.AttributeName, revisionConfig.RevisionSteps.First().StepName),
                            new(revisionConfig.AttributeModifiy, DateTime.Now),
                            new(revisionConfig.AttributeSteward, username),
                            new(revisionConfig.AttributeReference, document.ItemURI),
                            new(revisionConfig.ObjectIDAttributeName, revObjectId),
                            new(revisionConfig.ReminderAttributeName, false),
                            new(Nornenia.Unify.Common.Attribute.RevisionAnotherVersion, document.RevisionAnotherVersion),
                            new(Nornenia.Unify.Common.Attribute.RevisionComment, document.RevisionComment),
                            new(Nornenia.Unify.Common.Attribute.RevisionEffectiveDate, document.RevisionEffectiveDate),
                            new(Nornenia.Unify.Common.Attribute.RevisionModifiedBy, document.RevisionModifiedBy),
                            new(Nornenia.Unify.Common.Attribute.RevisionModifiedDate, document.RevisionModifiedDate),
                            new(Nornenia.Unify.Common.Attribute.RevisionReason, document.RevisionReason),
                            new(Nornenia.Unify.Common.Attribute.RevisionStatus, document.RevisionStatus),
                            new(Nornenia.Unify.Common.Attribute.RevisionTemplate, document.RevisionTemplate),
                            new(Nornenia.Unify.Common.Attribute.RevisionVersion, document.RevisionVersion),
                            new(Nornenia.Unify.Common.Attribute.DocumentDescription, document.DocumentDescription + _hierarchyProvider.GetString(Localization.DocRevisioning_WorkingCopyDesc)),
                        };
                        await _hierarchyProvider.SetValuesAsync(document.WebDavName, revisionValues);

                                         
                        //lock it for the current user
                        await _hierarchyProvider.Concurrency_LockRequestAsync((string)newDocItemUri.ReturnValue);

                        //create link after document serialized
                        Prism.Events.SubscriptionToken token = null;
                        // The subscription is made only after the writes and the lock. The handler
                        // treats the next HierarchyItemCreatedEvent payload as the new item's URI.
                        // The token is assigned in the same statement so the handler can
                        // unsubscribe itself after its first run.
                        token = itemCreatedEventToken = _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Subscribe(createdItemUri =>
                        {
                            _hierarchyProvider.ItemLink_CreateAsync(document.WebDavName, (string)createdItemUri, originalDocItemUri, ItemLinkType.SystemGenerated);
                            _eventAggregator.GetEvent<HierarchyItemCreatedEvent>().Unsubscribe(token);
                            // The static field is cleared only while it still holds this handler's
                            // token, so a newer pending subscription from another call is left in
                            // place.
                            if (itemCreatedEventToken == token)
                                itemCreatedEventToken = null;
                        });
                    }

                }
            }

        }

        /// <summary>
        /// Static, so it uses only the provider and format it is given. Without a RevisionVersion
        /// setting on the format, it shows an exclamation box and returns; otherwise it opens the
        /// configuration window modally.
        /// </summary>
        public static void ConfigureExecute(IHierarchyProvider hierarchyProvider, ElementFormat elementFormat)
        {
            var documentExists = elementFormat.GetSetting(DocumentField.RevisionVersion) != null;
            if(documentExists == false)
            {
                MessageBox.Show(Localization.DocRevisioning_NotExisting, "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
                return;
            }

            var window = new RevisioningConfigWindow(new RevisioningConfigWindowViewModel(hierarchyProvider, elementFormat));
            window.ShowDialog();                
        }

    }
}
