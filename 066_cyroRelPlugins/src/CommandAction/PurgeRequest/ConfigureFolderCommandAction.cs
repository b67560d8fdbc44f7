using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Plugins.Classification.ExtraAttributes;
using cyroRel.Utils;
using Prism.Events;
using Prism.Mvvm;
using Serilog;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;

using static cyroRel.Plugins.WPF.Localization;

namespace cyroRel.Plugins.CommandAction.PurgeRequest
{
	/// <summary>
	/// Configures a folder as target folder for purge requests.
	/// </summary>
	[Export(typeof(ICommandAction))]
	[ExportMetadata("Name", "PurgeRequestConfigureFolderCommandAction")]
	[ExportMetadata("Description", "Configures a folder to server as base for purge requests.")]
	public class ConfigureFolderCommandAction : BindableBase, ICommandAction
	{
		private const string VERB = "PurgeRequestConfigureFolder";

		private IUIStateService _uiStateInstance;
		private IHierarchyProvider _provider;
		private IEventAggregator _eventAggregator;

		private static readonly ILogger _log = Log.ForContext<ConfigureFolderCommandAction>();

		#region ICommandAction implementation

		public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
		{
			this._uiStateInstance = UIStateInstance;
			this._provider = provider;
			this._eventAggregator = EventAggregator;
		}

		/// <summary>
		/// Gets a verb which is used on execute to identify the command action.
		/// </summary>
		public string CommandVerb => VERB;

		/// <summary>
		/// Gets or sets the command option.  Optional, defaults to NULL
		/// </summary>
		public string CommandOption { get; set; }

		/// <summary>
		/// Gets or sets the command parameter.  Optional, defaults to NULL
		/// </summary>
		public object CommandParam { get; set; }

		/// <summary>
		/// Order matters here. The setting is written only after the format has been created or
		/// modified, and any exception ends in the same failure message.
		/// </summary>
		private async Task ExecuteAsync()
		{
			bool allowed = CommonService.MessageBoxHelper.QueryYesNoUI(null, string.Format(PurgeRequestConfigure_AreYouSure, _uiStateInstance.SelectedHierarchyElement.WebDavName), null);
			if (!allowed)
			{
				return;
			}

			try
			{
				// Warn in case there is an existing folder already configured and user wants to overwrite
				var setting = (await _provider.Setting_GetAsync(SettingsName.PurgeRequestFolder)).ResultOrThrow();
				var targetItemUri = _uiStateInstance.SelectedHierarchyElementItemURI;
				// The overwrite question appears only when a different folder is already stored.
				// An empty setting, or the same folder again, skips it. The comparison is ordinal
				// and case-sensitive.
				if (!string.IsNullOrEmpty(setting?.Value) && !string.Equals(setting.Value, _uiStateInstance.SelectedHierarchyElementStringItemUri))
				{
					allowed = CommonService.MessageBoxHelper.QueryYesNoUI(null, PurgeRequestConfigure_AlreadySet, null);
					if (!allowed)
					{
						_log.Information("User cancelled setting of the purge request to {Element} because it's already configured as {ExistingFolder}!", targetItemUri, setting.Value);
						return;
					}
				}

				// Validate settings of new folder format
				new Classification.ExtraAttributes.ViewModel().Initialize(_provider, _uiStateInstance, _eventAggregator);

				// Retrieve information we need:
				// - existing formats
				// - current tenant admin group
				// - lookup tables (to create links to elements)
				// - new extra attributes config (part of ElementFormat) - fetch and merge
				var p1 = _provider.ElementFormat_ListMultipleAsync(ElementType.Folder, targetItemUri.GetSiteIdLink(), targetItemUri.GetHierarchyIdOriginal());
				// Listing the formats and building the new one overlap, because p2 starts before
				// p1 is awaited.
				var p2 = Common.CreateElementFormat(_provider, targetItemUri, _uiStateInstance?.PluginManagerInstance);
				var formats = (await p1).ResultOrThrow();
				var formatNew = await p2;

				// An exact, case-sensitive caption match. If several formats share it, the first
				// one is updated.
				var formatInfo = formats.FirstOrDefault(f => string.Equals(f.Caption, "PurgeRequestFormat"));
				if (formatInfo == null)
				{
					// create new element format and queue it for adding to the folder
					formatNew.Id = (await _provider.ElementFormat_CreateAsync(formatNew)).ResultOrThrow();
					_log.Information("Created new ElementFormat with id #{FormatId}.", formatNew.Id);
				}
				else
				{
					// modify stored element format and queue it for assignment
					formatNew.Id = formatInfo.FormatId;
					(await _provider.ElementFormat_ModifyAsync(formatNew)).ResultOrThrow();
					_log.Information("Updated ElementFormat with id #{FormatId}.", formatNew.Id);
				}

				// save setting
				var setValue = new Setting(GetSettingIdIfTenant(setting))
				{
					Enabled = true,
					Level = SettingsLevel.Tenant,
					Reason = SettingsLevel.Tenant.ToString(),
					Name = SettingsName.PurgeRequestFolder.ToString(),
					TenantId = (await _provider.GetCurrentTenantId()).Value,
					Value = (string)targetItemUri,
				};
				(await _provider.Setting_SetAsync(setValue)).ResultOrThrow();
				// Lets other listeners reload their tenant settings after the change.
				EventAggregatorService.Instance.EventAggregator.GetEvent<SettingsChangedEvent>()?.Publish(SettingsLevel.Tenant);
				CommonService.MessageBoxHelper.ShowInfoUI(null, string.Format(PurgeRequestConfigure_OK, _uiStateInstance.SelectedHierarchyElement.WebDavName));
			}
			catch (FaultException<cyroRelFault> ex)
			{
				_log.Error(ex, "Unable to set the purge request folder");
				CommonService.MessageBoxHelper.ShowFailureUI(PurgeRequestConfigure_Error);
			}
			catch (Exception ex)
			{
				_log.Error(ex, "Unable to set the purge request folder");
				CommonService.MessageBoxHelper.ShowFailureUI(PurgeRequestConfigure_Error);
			}
		}

		/// <summary>
		/// Execute the command
		/// </summary>
		public void Execute()
		{
			if (CanExecute())
			{
				// Blocks the caller until the confirmation dialogs and all service calls have
				// finished.
				AsyncHelpers.RunSync(ExecuteAsync);
			}
		}

		private bool IsAdmin
		{
			get
			{
				return _provider != null && (_provider.IsRootAdmin || _provider.IsTenantAdmin);
			}
		}

		/// <summary>
		/// Checks if the command can be executed and returns accordingly
		/// </summary>
		/// <returns>True if command can be executed, False otherwise</returns>
		public bool CanExecute()
		{
			// Only global-site elements qualify. A missing UI state or selection gives false.
			return _uiStateInstance?.SelectedHierarchyElement?.SiteType == HierarchySiteType.GlobalSites;
		}

		/// <summary>
		/// Gets weither the plugin should be visible or not.
		/// </summary>
		/// <returns>True if plugin should be visible, False otherwise</returns>
		public bool ShouldBeVisible()
		{
			// Visibility needs root or tenant admin rights, which CanExecute does not check.
			return IsAdmin;
		}

		/// <summary>
		/// Gets list of command action items to execute, only to be used for menus
		/// </summary>
		/// <returns>List of command action items. If ICommandAction contains multiple items then it copies parent command action and sets the values accordingly.</returns>
		public List<CommandActionItem> GetItems()
		{
			return null;
		}

		#endregion ICommandAction implementation

		/// <summary>
		/// Returns 0 for no setting or one at another level, so the caller creates a new
		/// tenant-level setting instead of changing that one.
		/// </summary>
		private static int GetSettingIdIfTenant(Setting oldSetting)
		{
			if (oldSetting == null || oldSetting.Level != SettingsLevel.Tenant)
			{
				return 0;
			}
			return oldSetting.Id;
		}
	}
}
