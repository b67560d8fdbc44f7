/*
 * Builds a button for a hierarchy item in a classification view. The button's text and enabled
 * state show the item's latest queued job. Clicking it asks for confirmation, deletes or empties
 * any configured subfolders, then adds a relocation job to the queue. CreateButton first checks
 * the user's group membership from the plugin config, then queries the latest job; btn_StartJob
 * does the cleanup through CleanupSubfolder before calling JobQueue_AddAsync. GetConfigWindow
 * builds the settings dialog with group and storage-scheme choices, and its Save and Cancel
 * commands close the window held in _cfgWindow. Provider calls are awaited in the click path but
 * run synchronously through AsyncHelpers.RunSync when building the button and the config window.
 */
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.JobQueue;
using cyroRel.Plugins.Helpers;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Job;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.ComponentModel.Composition;
using Prism.Events;
using cyroRel.API.Events;
using System.Windows;

namespace cyroRel.Plugins.WPF.Classification.JobQueue
{
    [ExportClassificationWpf(typeof(ViewModel))]
    public class JobQueueViewModel : ClassificationWpfBase, IJobQueueUI, IClassificationWpf
    {
        /// <summary>
        /// Static, so every instance shares these; each CreateButton call overwrites them, so each
        /// button's start command is handed the item and config of its own call.
        /// </summary>
        protected static HierarchyItem _currentHierarchyItem;
        public static Config CurrentConfig;

        private static readonly ILog log = LogManager.GetLogger(typeof(JobQueueViewModel));

        /// <summary>
        /// Returns no view control for any format or item; the visible UI of this class is the
        /// button from CreateButton.
        /// </summary>
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return null;
        }

        /// <summary>
        /// Returns null instead of a button when the user fails the group check or the check itself
        /// throws, so callers must handle a missing button.
        /// </summary>
        public object CreateButton(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            _currentHierarchyItem = hierarchyItem;
            // Replaces the shared config on every call; a button created earlier restores its own
            // values when clicked.
            CurrentConfig = new Config(Form.GetPluginInfo<ViewModel>(elementFormat).PluginConfig);
            if (CurrentConfig != null)
            {
                // A negative RequiredGroupId, such as the -1 "Everyone" entry offered by
                // GetAvailableGroups, skips the membership check entirely.
                if (CurrentConfig.RequiredGroupId >= 0)
                {
                    var userInGroup = AsyncHelpers.RunSync(() => Provider.UserGroup_IsUserInGroup(Provider.GetCurrentUserIdOrAnonymousSync(), CurrentConfig.RequiredGroupId));
                    // A provider exception is logged and shown to the user, and no button is
                    // produced; a plain false result is only logged at info level.
                    if (userInGroup.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Exception)
                    {
                        log.Exception(userInGroup.Exception, $"Could not authorize userID={Provider.GetCurrentUserIdOrAnonymousSync()} whether belonging to groupID={CurrentConfig.RequiredGroupId}");
                        MessageBox.Show("Could not authorize user", "Error", MessageBoxButton.OK, MessageBoxImage.Error);
                        return null;
                    }
                    else if (!userInGroup.Result)
                    {
                        log.InfoFunc(() => $"userID={Provider.GetCurrentUserIdOrAnonymousSync()} not part of groupID={CurrentConfig.RequiredGroupId}");
                        return null;
                    }
                }

                Button btn = new Button()
                {
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Center,
                    Padding = new System.Windows.Thickness(5),
                    Margin = new System.Windows.Thickness(0, 5, 0, 5),
                    Content = CurrentConfig.StatusText_AddJob,
                    IsEnabled = true
                };

                // The button passes itself as the command parameter, so btn_StartJob receives the
                // button it must relabel and disable after queuing.
                btn.CommandParameter = btn;
                
                // Queries the latest job for this item; when none is found, the button keeps the
                // add-job text and stays enabled.
                var job = AsyncHelpers.RunSync(() => Provider.JobQueue_FindJobLatestAsync(null, _currentHierarchyItem.ItemUri));

                if(job.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Exception)
                {
                    log.Exception(job.Exception, $"While trying to Job for Uri: '{_currentHierarchyItem.ItemUri}'");
                    btn.Content = $"ERROR: {job.Exception.Message}";
                    btn.IsEnabled = false;
                }
                else if (job.Result != null)
                {
                    // Queued and in-progress jobs disable the button so a second job cannot be
                    // added. Finished jobs re-enable it: StatusText_Finished gets FinishDate as
                    // {0}, in the "f" full date and short time pattern, and JobMsg as {1}. Any
                    // other status keeps the add-job text and the enabled state.
                    switch (job.Result.JobStatus)
                    {
                        case JobStatus.Queued:
                            btn.Content = CurrentConfig.StatusText_Queued;
                            btn.IsEnabled = false;
                            break;
                        case JobStatus.InProgress:
                            btn.Content = string.Format(CurrentConfig.StatusText_InProgress, job.Result.CreateDate.ToString("f"));
                            btn.IsEnabled = false;
                            break;
                        case JobStatus.Successful:
                            btn.Content = string.Format(CurrentConfig.StatusText_Finished, job.Result.FinishDate.ToString("f"), job.Result.JobMsg);
                            btn.IsEnabled = true;
                            break;
                        case JobStatus.FinishedWithErrors:
                        case JobStatus.FinishedWithWarnings:
                            btn.Content = string.Format(CurrentConfig.StatusText_FinishedWithErrors, job.Result.FinishDate.ToString("f"), job.Result.JobMsg);
                            btn.IsEnabled = true;
                            break;
                        default:
                            break;
                    }
                }


                // Only enabled buttons get a command; buttons disabled for a queued or running
                // job, or after a lookup error, stay inert.
                if (btn.IsEnabled)
                {
                    var buttonItem = hierarchyItem;
                    var buttonConfig = CurrentConfig;
                    btn.Command = new cyroRel.Common.WPF.DelegateCommand<Button>(async btnRef => await btn_StartJob(btnRef, buttonItem, buttonConfig));
                }
                return btn;
            }
            return null;
        }

        /// <summary>
        /// Does nothing unless the user answers Yes in the confirmation box; a failed cleanup stops
        /// before anything is queued.
        /// </summary>
        protected async Task btn_StartJob(Button btnRef, HierarchyItem item, Config config)
        {
            if (MessageBox.Show(config.ConfirmationText, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Warning) != MessageBoxResult.Yes)
            {
                return;
            }

            if (!string.IsNullOrEmpty(config.DeleteNamedSubFolders))
            {
                var deleteFolders = config.DeleteNamedSubFolders.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
                bool success = true;
                foreach (var deleteFolder in deleteFolders)
                {
                    if (!string.IsNullOrEmpty(deleteFolder))
                    {
                        // The first failing path stops the loop, so later paths are left alone
                        // while earlier ones stay deleted or cleared.
                        if (!await this.CleanupSubfolder(item, deleteFolder))
                        {
                            success = false;
                            break;
                        }
                    }
                }

                if (!success)
                {
                    MessageBox.Show(Localization.JobQueue_JobAborted);
                    return;
                }

                // The refresh event is published only when cleanup ran and every path succeeded,
                // so the tree shows the removed folders.
                EventAggregator.GetEvent<RefreshCurrentSelectedNodeItemAndChilds>().Publish(null);
            }

            // Relocation settings from the config are serialized to XML and stored with the new
            // job.
            RelocationJobSetting relocationSetting = new RelocationJobSetting
            {
                RetentionTimeMonths = config.RetentionTimeMonths,
                StorageSchemeId = config.StorageSchemeId,
                KeepVersions = config.KeepVersions
            };

            var jobResult = await Provider.JobQueue_AddAsync(
                config.JobType,
                item.ItemUri,
                SerializationHelper.WriteSettingsXML(relocationSetting));
            // On failure the button shows the error but stays enabled, so the user can retry. On
            // success it shows the queued text and is disabled, matching what CreateButton shows
            // for a queued job.
            if (jobResult.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Exception)
            {
                log.Exception(jobResult.Exception, $"While adding job to JobQueue");
                btnRef.Content = $"ERROR: {jobResult.Exception.Message}";
            }
            else
            {
                btnRef.Content = config.StatusText_Queued;
                btnRef.IsEnabled = false;
            }
        }

        /// <summary>
        /// Walks subfolderName one segment at a time from item, matching each segment to a child's
        /// WebDavName regardless of case, then deletes the folder it reaches. When the path ends in
        /// "*", it empties that folder instead. Backslashes and slashes both separate segments, and
        /// empty segments are ignored. Returns false to abort the job and true to go on.
        /// </summary>
        private async Task<bool> CleanupSubfolder(HierarchyItem item, string subfolderName)
        {
            var partialSubfolderName = subfolderName.Split('\\', '/');
            var children = await Provider.Element_GetChildsWithLinksAsync(item.ItemUri);
            if (children.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Exception)
            {
                log.Exception(children.Exception, "While getting children of itemURI=" + item.ItemUri);
                return false;
            }

            HierarchyElement partialSubfolder = null;
            foreach (var tempPartialName in partialSubfolderName)
            {
                if (tempPartialName.Equals("*", StringComparison.InvariantCultureIgnoreCase))
                {
                    // A "*" segment ends the walk, so the folder reached so far is the one acted
                    // on.
                    break;
                }
                if (tempPartialName == string.Empty)
                {
                    continue;
                }
                partialSubfolder = children.Result.FirstOrDefault(e => e.WebDavName.Equals(tempPartialName, StringComparison.InvariantCultureIgnoreCase));
                // When a segment is missing, the user is asked: Yes aborts the whole job by
                // returning false, and No treats this path as done without deleting anything.
                if (partialSubfolder == null)
                {
                    log.Info("Could not find a subfolder named " + tempPartialName);
                    if (MessageBox.Show(string.Format(Localization.JobQueue_FolderDeleteError, tempPartialName), null, MessageBoxButton.YesNo) == MessageBoxResult.Yes)
                    {
                        return false;
                    }

                    return true;
                }

                children = await Provider.Element_GetChildsWithLinksAsync(partialSubfolder.ItemUri);
                if (children.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Exception)
                {
                    log.Exception(children.Exception, "");
                    return false;
                }
            }
            // Nothing was matched, for example because the path was "*" or only separators, so
            // there is no folder to act on and the job aborts.
            if (partialSubfolder == null)
            {
                return false;
            }

            if (partialSubfolderName.Last(s => s != string.Empty).Equals("*", StringComparison.InvariantCultureIgnoreCase))
            {
                var deleteResult = await Provider.Element_ClearContentsAsync(partialSubfolder.ItemUri);
                if (deleteResult.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Exception)
                {
                    log.Exception(deleteResult.Exception, "Could not clear the subfolder named " + subfolderName);
                    return false;
                }
            }
            else if (!partialSubfolder.Deleted)
            {
                // A folder already flagged Deleted is skipped without a provider call and still
                // counts as success.
                var clearResult = await Provider.Element_DeleteAsync(partialSubfolder.ItemUri, true);
                if (clearResult.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Exception)
                {
                    log.Exception(clearResult.Exception, "Could not delete the subfolder named " + subfolderName);
                    return false;
                }
            }

            return true;
        }

        public System.Windows.Input.ICommand btnSaveConfig
        {
            // Each read builds a new command whose can-execute always returns true; it acts on
            // whichever window _cfgWindow holds at that time.
            get { return new cyroRel.Common.WPF.DelegateCommand(Save, () => true); }
        }
        private void Save()
        {
            // DialogResult true tells the code that showed the window the settings were saved;
            // Cancel sets it to false.
            _cfgWindow.DialogResult = true;
            _cfgWindow.Close();
        }

        public System.Windows.Input.ICommand btnCancelConfig
        {
            get { return new cyroRel.Common.WPF.DelegateCommand(Cancel); }
        }
        private void Cancel()
        {
            _cfgWindow.DialogResult = false;
            _cfgWindow.Close();
        }

        /// <summary>
        /// Set by GetConfigWindow and used by Save and Cancel, so only the most recently created
        /// config window can be reached from here.
        /// </summary>
        private JobQueueConfigWindow _cfgWindow;
        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            try
            {
                // ConfigData is read after PluginConfig is assigned, to get the stored group and
                // scheme ids. The window's DataContext is then replaced by the dedicated config
                // view model.
                _cfgWindow = new JobQueueConfigWindow { DataContext = this };
                _cfgWindow.PluginConfig = pluginInfo.PluginConfig;
                var availableGroups = AsyncHelpers.RunSync(() => GetAvailableGroups(_cfgWindow.ConfigData.RequiredGroupId));
                var availableStorageSchemes = this.GetAvailableStoragteSchemes(elementFormat, _cfgWindow.ConfigData.StorageSchemeId);
                _cfgWindow.DataContext = new JobQueueConfigViewModel(_cfgWindow.ConfigData, btnSaveConfig, btnCancelConfig, availableGroups, availableStorageSchemes);
                return _cfgWindow;
            }
            catch (Exception ex)
            {
                // Any failure while building the dialog is logged and shown, and null is returned
                // instead of a window.
                ex.LogExceptionMessage(false);
                MessageBox.Show(ex.Message, Localization.JobQueue_ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        private async Task<List<KeyValuePair<int, string>>> GetAvailableGroups(int selectedGroupId)
        {
            // The id -1 means "Everyone", which CreateButton skips for any negative id. If listing
            // groups fails, only this entry and a possible unknown-group entry are offered.
            var lookupValues = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(-1, "Everyone") };
            var groupResult = await Provider.UserGroup_ListAsync(new Nornenia.API.PrincipalSearchOptions { IncludeGroups = true });
            if (groupResult.OperationResult == cyroRel.API.HierarchyProviderOperationResult.Success && groupResult.Result != null)
            {
                foreach (var p in groupResult.Result.Groups)
                {
                    lookupValues.Add(new KeyValuePair<int, string>(p.Id, p.DisplayName));
                }
            }
            // A stored id missing from the list, such as 42 for a removed group, gets an extra
            // entry with the unknown-group text, so the current setting can still be shown and
            // kept.
            if (lookupValues.Count(p => selectedGroupId == p.Key) == 0)
            {
                lookupValues.Add(new KeyValuePair<int, string>(selectedGroupId, string.Format(Localization.JobQueue_UnknownGroup, selectedGroupId)));
            }

            return lookupValues;
        }

        private List<KeyValuePair<int, string>> GetAvailableStoragteSchemes(ElementFormat elementFormat, int selectedStorageSchemeId)
        {
            var availableStorageSchemes = new List<KeyValuePair<int, string>>();
            // A format with HierarchyId 0 cannot supply schemes, so the user is warned and the
            // list holds only the entry added below for the stored id.
            if (elementFormat != null && elementFormat.HierarchyId == 0)
            {
                MessageBox.Show(Localization.JobQueue_CannotFetchStorageSchemes, Localization.JobQueue_ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            else
            {
                // Looks up the site item for the format's hierarchy; if the result is not a
                // SiteItem, an empty URI is passed to the scheme listing.
                var itemUri = Provider.GetSiteItemsSync().ByHierarchyId(elementFormat.HierarchyId) is SiteItem siteItem ? siteItem.ItemUri : string.Empty;
                var storageSchemes = AsyncHelpers.RunSync(() => Provider.Document_ListStorageSchemes(itemUri));
                foreach (var scheme in storageSchemes.Result)
                {
                    availableStorageSchemes.Add(new KeyValuePair<int, string>(scheme.Id, scheme.Name));
                }
            }

            // As with groups, an unknown stored scheme id is appended so it stays selectable.
            if (availableStorageSchemes.Count(p => selectedStorageSchemeId == p.Key) == 0)
            {
                availableStorageSchemes.Add(new KeyValuePair<int, string>(selectedStorageSchemeId, string.Format(Localization.JobQueue_UnknownStorageScheme, selectedStorageSchemeId)));
            }

            return availableStorageSchemes;
        }
    }
}
