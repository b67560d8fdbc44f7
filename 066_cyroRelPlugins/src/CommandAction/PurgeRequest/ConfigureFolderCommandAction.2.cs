/*
 * Makes the selected global-sites folder the tenant-wide purge request folder. Execute runs the
 * async workflow to completion when CanExecute allows. The workflow asks the user to confirm,
 * reads the existing setting and asks again if another folder is already configured. It then
 * creates or updates a folder element format captioned "PurgeRequestFormat", writes the tenant
 * setting and publishes a settings-changed event. Only root or tenant admins see the command. Any
 * exception in the workflow is logged and shown in a failure message box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using log4net;
using Prism.Events;
using Prism.Mvvm;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Plugins.CommandAction.PurgeRequest
{
    [Export(typeof(ICommandAction)), ExportMetadata("Name", "PurgeRequestConfigureFolderCommandAction"), ExportMetadata("Description", "Configures a folder to server as base for purge requests.")]
    public class ConfigureFolderCommandAction : BindableBase, ICommandAction
    {
        private const string VERB = "PurgeRequestConfigureFolder";
        private IUIStateService _uiStateInstance;
        private IHierarchyProvider _provider;
        private IEventAggregator _eventAggregator;
        private static readonly ILog _log = LogManager.GetLogger(typeof(ConfigureFolderCommandAction).FullName);

        public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
        {
            _uiStateInstance = UIStateInstance;
            _provider = provider;
            _eventAggregator = EventAggregator;
        }

        public string CommandVerb => VERB;
        public string CommandOption { get; set; }
        public object CommandParam { get; set; }

        private async Task ExecuteAsync()
        {
            // Declining this first prompt exits before any provider call.
            if (!CommonService.MessageBoxHelper.QueryYesNoUI(null, string.Format(WPF.Localization.PurgeRequestConfigure_AreYouSure, _uiStateInstance.SelectedHierarchyElement.WebDavName)))
            {
                return;
            }

            ItemURI uriToConfigure;
            try
            {
                Setting oldSetting = (await _provider.Setting_GetAsync(SettingsName.PurgeRequestFolder)).ResultOrThrow();
                uriToConfigure = _uiStateInstance.SelectedHierarchyElementItemURI;
                // The second prompt appears only when a non-empty setting exists and differs from
                // the selected folder's string URI. With no setting, or with the same folder, the
                // code continues without asking.
                if (!string.IsNullOrEmpty(oldSetting?.Value) && !string.Equals(oldSetting.Value, _uiStateInstance.SelectedHierarchyElementStringItemUri))
                {
                    if (!CommonService.MessageBoxHelper.QueryYesNoUI(null, WPF.Localization.PurgeRequestConfigure_AlreadySet))
                    {
                        _log.Info($"User cancelled setting of the purge request to '{_uiStateInstance.SelectedHierarchyElementItemURI}' because it's already configured as '{oldSetting.Value}'!");
                        return;
                    }
                }

                ((ClassificationBase)new Classification.ExtraAttributes.ViewModel()).Initialize(_provider, _uiStateInstance, _eventAggregator);

                // Both tasks are started before either is awaited, so the format listing and the
                // building of the new format overlap.
                Task<HierarchyProviderResult<List<ElementFormatInfo>>> formatsT = _provider.ElementFormat_ListMultipleAsync(ElementType.Folder, uriToConfigure.GetSiteIdLink(), uriToConfigure.GetHierarchyIdOriginal());
                Task<ElementFormat> formatNewT = Common.CreateElementFormat(_provider, uriToConfigure);

                HierarchyProviderResult<List<ElementFormatInfo>> formatsResult = await formatsT;
                List<ElementFormatInfo> formats = formatsResult.ResultOrThrow();
                ElementFormat formatNew = await formatNewT;
                // string.Equals(string, string) compares ordinally and is case-sensitive; the
                // first format with that caption is used.
                ElementFormatInfo existingFormat = formats.FirstOrDefault(f => string.Equals(f.Caption, "PurgeRequestFormat"));
                if (existingFormat == null)
                {
                    // No matching format exists yet, so a new one is created and its returned id
                    // is stored on formatNew.
                    formatNew.Id = (await _provider.ElementFormat_CreateAsync(formatNew)).ResultOrThrow();
                    _log.InfoFunc(() => $"Created new ElementFormat with id '{formatNew.Id}'.");
                }
                else
                {
                    // The existing format's id is reused, so the modify call overwrites that
                    // format instead of adding a second one.
                    formatNew.Id = existingFormat.FormatId;
                    (await _provider.ElementFormat_ModifyAsync(formatNew)).ResultOrThrow();
                    _log.InfoFunc(() => $"Updated ElementFormat with id '{formatNew.Id}'.");
                }

                // The setting id comes from GetSettingIdIfTenant. An old tenant-level setting with
                // Id 7 gives 7, so that record is reused. A missing old setting, or one at another
                // level, gives 0.
                Setting setting = new Setting(GetSettingIdIfTenant(oldSetting))
                {
                    Enabled = true,
                    Level = SettingsLevel.Tenant,
                    Reason = "Tenant",
                    Name = "PurgeRequestFolder",
                    TenantId = (int)await _provider.GetCurrentTenantId(),
                    Value = (string)_uiStateInstance.SelectedHierarchyElementItemURI
                };

                (await _provider.Setting_SetAsync(setting)).ResultOrThrow();
                // The null-conditional call skips publishing if GetEvent returns null; listeners
                // are told the tenant level changed.
                EventAggregatorService.Instance.EventAggregator.GetEvent<API.Events.SettingsChangedEvent>()?.Publish(SettingsLevel.Tenant);

                CommonService.MessageBoxHelper.ShowInfoUI(null, string.Format(WPF.Localization.PurgeRequestConfigure_OK, _uiStateInstance.SelectedHierarchyElement.WebDavName));
            }
            catch (System.ServiceModel.FaultException<cyroRelFault> e)
            {
                // Service faults get the same log entry and failure message as every other
                // exception below.
                _log.Error($"Unable to set the purge request folder", e);
                CommonService.MessageBoxHelper.ShowFailureUI(WPF.Localization.PurgeRequestConfigure_Error);
            }
            catch (Exception e)
            {
                _log.Error($"Unable to set the purge request folder", e);
                CommonService.MessageBoxHelper.ShowFailureUI(WPF.Localization.PurgeRequestConfigure_Error);
            }
        }

        public void Execute()
        {
            if (CanExecute())
            {
                // RunSync blocks Execute until ExecuteAsync has finished, including all prompts
                // and provider calls.
                AsyncHelpers.RunSync(ExecuteAsync);
            }
        }

        /// <summary>
        /// The flag is false when there is no provider; otherwise it needs root-admin or
        /// tenant-admin rights.
        /// </summary>
        private bool IsAdmin => _provider != null && (_provider.IsRootAdmin || _provider.IsTenantAdmin);

        public bool CanExecute()
        {
            // A null UI state or selected element makes the comparison false, so the command
            // cannot run.
            return _uiStateInstance?.SelectedHierarchyElement?.SiteType == HierarchySiteType.GlobalSites;
        }

        public bool ShouldBeVisible() => IsAdmin;

        public List<CommandActionItem> GetItems()
        {
            return null;
        }

        private static int GetSettingIdIfTenant(Setting oldSetting)
        {
            // Only an old setting stored at tenant level gives its id; every other case returns 0.
            if (oldSetting == null || oldSetting.Level != SettingsLevel.Tenant)
            {
                return 0;
            }

            return oldSetting.Id;
        }
    }
}
