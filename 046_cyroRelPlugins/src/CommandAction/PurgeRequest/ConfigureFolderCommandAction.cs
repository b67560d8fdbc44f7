/*
 * Makes the selected document folder the tenant's purge-request base. After one or two
 * confirmations it creates or updates the "PurgeRequestFormat" element format built by
 * Common.CreateElementFormat, stores the folder's item URI in the tenant-level PurgeRequestFolder
 * setting, and publishes a settings-changed event. Initialize must run first, since the other
 * members read the injected provider and UI state. Execute blocks on the async work, and any
 * failure after the first prompt ends in a log entry and a failure message rather than an
 * exception.
 */
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Plugins.CommandAction.PurgeRequest
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "PurgeRequestConfigureFolderCommandAction")]
    [ExportMetadata("Description", "Configures a folder to server as base for purge requests.")]
    public class ConfigureFolderCommandAction : Prism.Mvvm.BindableBase, ICommandAction, INotifyPropertyChanged
    {
        private const string VERB = "PurgeRequestConfigureFolder";

        private static readonly ILog _log = LogManager.GetLogger(typeof(ConfigureFolderCommandAction).FullName);

        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private Prism.Events.IEventAggregator _eventAggregator;

        /// <summary>
        /// Until this runs the fields are null; CanExecute and IsAdmin then return false instead of
        /// throwing.
        /// </summary>
        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, Prism.Events.IEventAggregator EventAggregator)
        {
            this._uiStateInstance = UIStateInstance;
            this._provider = provider;
            this._eventAggregator = EventAggregator;
        }

        public string CommandVerb => VERB;
        
        public string CommandOption { get; set; }

        public object CommandParam { get; set; }

        private async Task ExecuteAsync()
        {
            // Declining here returns before the try block, so nothing is fetched, changed or
            // logged.
            if (!cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.QueryYesNoUI(null, string.Format(Localization.PurgeRequestConfigure_AreYouSure, _uiStateInstance.SelectedHierarchyElement.WebDavName)))
            {
                return;
            }

            try
            {
                var setting = (await _provider.Setting_GetAsync(SettingsName.PurgeRequestFolder)).ResultOrThrow(nameof(ExecuteAsync));
                var itemUri = _uiStateInstance.SelectedHierarchyElementItemURI;

                // The second prompt appears only when a different folder is already stored. With
                // no setting, or when re-run on the same folder, execution goes straight on. The
                // comparison is ordinal and case-sensitive.
                if (!string.IsNullOrEmpty(setting?.Value) && !string.Equals(setting.Value, _uiStateInstance.SelectedHierarchyElementStringItemUri))
                {
                    if (!cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.QueryYesNoUI(null, Localization.PurgeRequestConfigure_AlreadySet))
                    {
                        _log.Info($"User cancelled setting of the purge request to '{_uiStateInstance.SelectedHierarchyElementItemURI}' because it's already configured as '{setting.Value}'!");
                        return;
                    }
                }

                var viewModel = new cyroRel.Plugins.Classification.ExtraAttributes.ViewModel();
                viewModel.Initialize(_provider, _uiStateInstance, _eventAggregator);

                // The format list and the new format are started together so that their server
                // calls overlap. Formats are listed under the original hierarchy id of the
                // selected item.
                var taskWebDavId = _provider.ElementFormat_ListMultipleAsync(ElementType.Document, itemUri.GetSiteIdLink(), itemUri.GetHierarchyIdOriginal());
                var formatNewT = Common.CreateElementFormat(_provider, itemUri);
                var formats = (await taskWebDavId).ResultOrThrow(nameof(ExecuteAsync));
                var formatNew = await formatNewT;

                // An existing format is recognised only by the exact caption that
                // Common.CreateElementFormat assigns. If one is found, the new definition replaces
                // it under the same id; otherwise a new format is created and the returned id is
                // kept.
                var format = formats.FirstOrDefault(f => string.Equals(f.Caption, "PurgeRequestFormat"));
                if (format == null)
                {
                    formatNew.Id = (await _provider.ElementFormat_CreateAsync(formatNew)).ResultOrThrow(nameof(ExecuteAsync));
                    _log.InfoFunc(() => $"Created new ElementFormat with id '{formatNew.Id}'.");
                }
                else
                {
                    formatNew.Id = format.FormatId;
                    (await _provider.ElementFormat_ModifyAsync(formatNew)).ResultOrThrow(nameof(ExecuteAsync));
                    _log.InfoFunc(() => $"Updated ElementFormat with id '{formatNew.Id}'.");
                }

                // The stored value is the selected item's URI at tenant level. After saving, a
                // SettingsChangedEvent carrying Tenant is published through the shared event
                // aggregator.
                var settingNew = new Setting(GetSettingIdIfTenant(setting))
                {
                    Enabled = true,
                    Level = SettingsLevel.Tenant,
                    Reason = "Tenant",
                    Name = "PurgeRequestFolder",
                    TenantId = _provider.CurrentUser.TenantId,
                    Value = (string)_uiStateInstance.SelectedHierarchyElementItemURI,
                };
                (await _provider.Setting_SetAsync(settingNew)).ResultOrThrow(nameof(ExecuteAsync));
                ((Prism.Events.PubSubEvent<Nornenia.Unify.Common.SettingsLevel>)cyroRel.API.EventAggregatorService.Instance.EventAggregator.GetEvent<cyroRel.API.Events.SettingsChangedEvent>())?.Publish(Nornenia.Unify.Common.SettingsLevel.Tenant);

                cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowInfoUI(null, string.Format(Localization.PurgeRequestConfigure_OK, _uiStateInstance.SelectedHierarchyElement.WebDavName));
            }
            catch (System.ServiceModel.FaultException<cyroRelFault> faultEx)
            {
                // Fault exceptions and other exceptions are handled the same way; only the logged
                // exception differs.
                _log.Error("Unable to set the purge request folder", faultEx);
                cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailureUI(Localization.PurgeRequestConfigure_Error);
            }
            catch (Exception ex)
            {
                _log.Error("Unable to set the purge request folder", ex);
                cyroRel.Common.WPF.CommonServices.CommonService.MessageBoxHelper.ShowFailureUI(Localization.PurgeRequestConfigure_Error);
            }
        }

        public void Execute()
        {
            // Does nothing when CanExecute is false. Otherwise RunSync blocks the calling thread
            // until ExecuteAsync, including its dialogs, has finished.
            if (CanExecute())
                AsyncHelpers.RunSync(ExecuteAsync);
        }

        /// <summary>
        /// Root-Admin and Tenant-Admin can set this!
        /// </summary>
        private bool IsAdmin => this._provider != null && (this._provider.IsRootAdmin || this._provider.IsTenantAdmin);
        
        /// <summary>
        /// Enabled only for elements on a document site. Who sees the command is decided separately
        /// by ShouldBeVisible through IsAdmin.
        /// </summary>
        public bool CanExecute()
        {
            return _uiStateInstance?.SelectedHierarchyElement?.SiteType == HierarchySiteType.Document;
        }

        public bool ShouldBeVisible()
        {
            return IsAdmin;
        }

        public List<CommandActionItem> GetItems()
        {
            return null;
        }

        /// <summary>
        /// Reuses the stored setting's id only when that setting is already tenant-level. A missing
        /// setting, or one from another level, gives 0.
        /// </summary>
        private static int GetSettingIdIfTenant(Setting oldSetting)
        {
            if (oldSetting == null
                || oldSetting.Level != SettingsLevel.Tenant)
                return 0;
            return oldSetting.Id;
        }
    }
}
