/*
 * Builds a WPF button that lets a permitted user queue a relocation job for a hierarchy item, and
 * supplies the window used to configure that button. CreateButton checks optional group
 * membership, looks up the item's latest job and sets the button's text and enabled state from
 * that job's status; only an enabled button gets a start command. Starting a job asks for
 * confirmation, can delete or clear configured subfolders through CleanupSubfolder, and then adds
 * the job with its settings serialized as XML. GetConfigWindow fills group and storage scheme
 * lookup lists, and its save and cancel commands close the window held in _cfgWindow. Several
 * provider calls are blocked on through AsyncHelpers.RunSync instead of being awaited.
 */
using Nornenia.Unify.Common;
using cyroRel.Utils;
using Nornenia.Unify.Common.Job;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Plugins.Classification.JobQueue;
using System;
using System.Linq;
using System.Windows.Controls;
using System.Collections.Generic;
using Prism.Events;
using cyroRel.Common.WPF;
using System.Windows;
using System.Windows.Input;
using cyroRel.API.Events;
using System.Threading.Tasks;
using Serilog;

namespace cyroRel.Plugins.WPF.Classification.JobQueue
{
    /// <summary>
    /// The export attribute names ViewModel, the same type CreateButton passes to GetPluginInfo to
    /// read this plugin's stored config.
    /// </summary>
    [ExportClassificationWpf(typeof(ViewModel))]
    public class JobQueueViewModel : ClassificationWpfBase, IJobQueueUI
    {
        private static readonly ILogger log = Log.ForContext<JobQueueViewModel>();

        /// <summary>
        /// Static, so every instance shares these; each CreateButton call overwrites them, so each
        /// button's start command is handed the item and config of its own call.
        /// </summary>
        protected static HierarchyItem _currentHierarchyItem;
        public static Config CurrentConfig;

        /// <summary>
        /// Set by GetConfigWindow; Save and Cancel close whichever window was created last, so they
        /// require GetConfigWindow to have run first.
        /// </summary>
        private JobQueueConfigWindow _cfgWindow;

        /// <summary>
        /// Returns no view control; the visible UI comes from CreateButton and GetConfigWindow.
        /// </summary>
        public override object GetViewControl(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            return null;
        }

        /// <summary>
        /// Returns null when the membership check fails or the user is not in the required group;
        /// otherwise it returns a button whose state reflects the item's latest job.
        /// </summary>
        public object CreateButton(ElementFormat elementFormat, HierarchyItem hierarchyItem)
        {
            _currentHierarchyItem = hierarchyItem;
            var pluginInfo = elementFormat.GetPluginInfo<ViewModel>();
            CurrentConfig = new Config(pluginInfo.PluginConfig);

            if (CurrentConfig != null)
            {
                // A negative RequiredGroupId skips the check entirely; GetAvailableGroups offers
                // -1 as "Everyone" for this case.
                if (CurrentConfig.RequiredGroupId >= 0)
                {
                    // RunSync blocks the calling thread until the membership query completes.
                    var isInGroup = AsyncHelpers.RunSync(() =>Provider.UserGroup_IsUserInGroup(Provider.GetCurrentUserIdOrAnonymousSync(), CurrentConfig.RequiredGroupId));
                    if (isInGroup.IsFailure)
                    {
                        log.Error(isInGroup.Exception, "Could not authorize userID=#{CurrentUserId} whether belonging to groupID={RequiredGroupId}",Provider.GetCurrentUserIdOrAnonymousSync(), CurrentConfig.RequiredGroupId);
                        MessageBox.Show("Could not authorize user","Error",MessageBoxButton.OK,MessageBoxImage.Error);
                        return null;
                    }

                    if (!isInGroup.Result)
                    {
                        log.Information("userID=#{CurrentUserId} not part of groupID={RequiredGroupId}", Provider.GetCurrentUserIdOrAnonymousSync(), CurrentConfig.RequiredGroupId);
                        return null;
                    }
                }

                var btn = new Button()
                {
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Padding = new Thickness(5),
                    Margin = new Thickness(0, 5, 0, 5),
                    Content = CurrentConfig.StatusText_AddJob,
                    IsEnabled = true
                };
                // The command receives the button itself, so btn_StartJob can change that button's
                // text and state after queuing.
                btn.CommandParameter = btn;

                // A null Result means the item has no job yet, so the button keeps
                // StatusText_AddJob and stays enabled.
                var queryResult = AsyncHelpers.RunSync(() => Provider.JobQueue_FindJobLatestAsync(null, _currentHierarchyItem.ItemUri));
                if (queryResult.IsFailure)
                {
                    log.Error(queryResult.Exception, "While trying to Job for Uri: {Uri}", _currentHierarchyItem.ItemUri);
                    btn.Content = "ERROR: " + queryResult.Exception.Message;
                    btn.IsEnabled = false;
                }
                else if (queryResult.Result != null)
                {
                    // Queued and InProgress disable the button so no second job is added. Finished
                    // and FinishedWithErrors leave it enabled so a new job can be queued. Any
                    // other status keeps the add-job text. InProgress fills {0} with the creation
                    // date. The finished texts fill {0} with the finish date and {1} with JobMsg,
                    // using the "f" full date and short time format.
                    switch ((JobStatus)queryResult.Result.JobStatus)
                    {
                        case JobStatus.Queued:
                            btn.Content = CurrentConfig.StatusText_Queued;
                            btn.IsEnabled = false;
                            break;
                        case JobStatus.InProgress:
                            btn.Content = string.Format(CurrentConfig.StatusText_InProgress, queryResult.Result.CreateDate.ToString("f"));
                            btn.IsEnabled = false;
                            break;
                        case JobStatus.Finished:
                            btn.Content = string.Format(CurrentConfig.StatusText_Finished, queryResult.Result.FinishDate.ToString("f"), queryResult.Result.JobMsg);
                            btn.IsEnabled = true;
                            break;
                        case JobStatus.FinishedWithErrors:
                            btn.Content = string.Format(CurrentConfig.StatusText_FinishedWithErrors, queryResult.Result.FinishDate.ToString("f"), queryResult.Result.JobMsg);
                            btn.IsEnabled = true;
                            break;
                    }
                }

                // Disabled buttons get no command at all.
                if (btn.IsEnabled)
                {
                    // The start command uses the item and config of the call that created this button.
                    var item = _currentHierarchyItem;
                    var config = CurrentConfig;
                    // The lambda captures the locals, not the static fields, so later CreateButton
                    // calls cannot change what this button starts.
                    btn.Command = new DelegateCommand<Button>(async btnRef => await btn_StartJob(btnRef, item, config));
                }

                return btn;
            }
            return null;
        }
        /// <summary>
        /// Does nothing unless the user answers Yes. All configured subfolder cleanup runs before
        /// the job is added, and any cleanup failure stops the job from being queued.
        /// </summary>
        protected async Task btn_StartJob(Button btnRef, HierarchyItem item, Config config)
        {
            if (MessageBox.Show(config.ConfirmationText, string.Empty, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                if (!string.IsNullOrEmpty(config.DeleteNamedSubFolders))
                {
                    var subfolderNames = config.DeleteNamedSubFolders.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
                    var success = true;
                    foreach (var subfolderName in subfolderNames)
                    {
                        if (!string.IsNullOrEmpty(subfolderName))
                        {
                            if(!await CleanupSubfolder(item, subfolderName))
                            {
                                success = false;
                                // Stops at the first failure; deletions already made by earlier
                                // entries stay in place.
                                break;
                            }
                        }
                    }

                    if(!success)
                    { 
                        MessageBox.Show(Localization.JobQueue_JobAborted);
                        return;
                    }

                    // The tree refresh is published only when cleanup ran, so removed folders
                    // disappear from the view before the job is added.
                    EventAggregator.GetEvent<RefreshCurrentSelectedNodeItemAndChilds>().Publish(null);
                }

                var jobSettings = new RelocationJobSetting()
                {
                    RetentionTimeMonths = config.RetentionTimeMonths,
                    StorageSchemeId = config.StorageSchemeId,
                    KeepVersions = config.KeepVersions
                };

                // On failure the button stays enabled so the user can retry. On success it shows
                // the queued text and is disabled, matching what CreateButton shows for a queued
                // job.
                var result = await Provider.JobQueue_AddAsync(config.JobType, item.ItemUri, jobSettings.WriteSettingsXML());
                if (result.IsFailure)
                {
                    log.Error(result.Exception, "While adding job to JobQueue");
                    btnRef.Content = "ERROR: " + result.Exception.Message;
                }
                else
                {
                    btnRef.Content = config.StatusText_Queued;
                    btnRef.IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Walks the path one segment at a time from the item downward, matching each segment
        /// against the WebDavName of the current children, ignoring case. A "*" segment ends the
        /// walk and means "clear the contents of the folder reached so far". If a segment is not
        /// found, the user is asked: Yes returns false and aborts the job, while any other answer
        /// returns true and moves on to the next entry.
        /// </summary>
        private async Task<bool> CleanupSubfolder(HierarchyItem item, string subfolderName)
        {
            // Splits on either slash, so doubled, leading or trailing separators produce empty
            // segments, which the loop skips.
            var partialSubfolderName = subfolderName.Split(new char[] { '\\', '/' });

            var result = await Provider.Element_GetChildsWithLinksAsync(item.ItemUri);
            if(result.IsFailure)
            {
                log.Error(result.Exception, "While getting children of itemURI={Uri}", item.ItemUri);
                return false;
            }

            HierarchyElement partialSubfolder = null;
            foreach (var tempPartialName in partialSubfolderName)
            {
                if (tempPartialName.Equals("*", StringComparison.InvariantCultureIgnoreCase))
                    break;

                if (tempPartialName != string.Empty)
                {
                    partialSubfolder = result.Result.FirstOrDefault(e => e.WebDavName.Equals(tempPartialName, StringComparison.InvariantCultureIgnoreCase));
                    if (partialSubfolder == null)
                    {
                        //couldn't find a subfolder of the provided subfolderName
                        log.Information("Could not find a subfolder named " + tempPartialName);
                        return MessageBox.Show(string.Format(Localization.JobQueue_FolderDeleteError, tempPartialName), null, MessageBoxButton.YesNo) != MessageBoxResult.Yes;                        
                    }

                    result = await Provider.Element_GetChildsWithLinksAsync(partialSubfolder.ItemUri);
                    if (result.IsFailure)
                    {
                        log.Error(result.Exception, "Error occurred");
                        return false;
                    }
                }
            }

            // Reached with null when the path starts with "*" or has only empty segments, which
            // counts as a failure.
            if (partialSubfolder == null)
                return false;

            // The predicate always finds a segment here, because a non-null partialSubfolder means
            // at least one non-empty segment was matched.
            if (partialSubfolderName.Last(s => s != string.Empty).Equals("*", StringComparison.InvariantCultureIgnoreCase))
            {
                //means we just delete all the contents of the folder.
                var clearResult = await Provider.Element_ClearContentsAsync(partialSubfolder.ItemUri);
                if (clearResult.IsFailure)
                {
                    log.Error(clearResult.Exception, "Could not clear the subfolder named {SubfolderName}", subfolderName);
                    return false;
                }
            }
            else if (!partialSubfolder.Deleted)
            {
                var deleteResult = await Provider.Element_DeleteAsync(partialSubfolder.ItemUri, true);
                if (deleteResult.IsFailure)
                {
                    log.Error(deleteResult.Exception, "Could not delete the subfolder named {SubfolderName}", subfolderName);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each read builds a new command whose CanExecute is always true.
        /// </summary>
        public ICommand btnSaveConfig
        {
            get
            {
                return new DelegateCommand(Save, () =>
                {
                    return true;
                });
            }
        }

        void Save()
        {
            // Setting DialogResult before Close lets the caller tell a save (true) from a cancel
            // (false).
            _cfgWindow.DialogResult = true;
            _cfgWindow.Close();
        }

        public ICommand btnCancelConfig
        {
            get
            {
                return new DelegateCommand(Cancel);
            }
        }

        void Cancel()
        {
            _cfgWindow.DialogResult = false;
            _cfgWindow.Close();
        }

        /// <summary>
        /// ConfigData is read only after PluginConfig is assigned. The DataContext is then replaced
        /// with a JobQueueConfigViewModel that carries this instance's save and cancel commands.
        /// Any exception is logged and shown, and null is returned.
        /// </summary>
        public object GetConfigWindow(ElementFormat elementFormat, ElementFormatPluginInfo pluginInfo)
        {
            try
            {
                _cfgWindow = new JobQueueConfigWindow() { DataContext = this };
                _cfgWindow.PluginConfig = pluginInfo.PluginConfig;

                var groupList = AsyncHelpers.RunSync(()=> GetAvailableGroups(_cfgWindow.ConfigData.RequiredGroupId));
                var schemeList = GetAvailableStoragteSchemes(elementFormat, _cfgWindow.ConfigData.StorageSchemeId);

                _cfgWindow.DataContext = new JobQueueConfigViewModel(_cfgWindow.ConfigData, btnSaveConfig, btnCancelConfig, groupList, schemeList);

                return _cfgWindow;
            }
            catch (Exception e)
            {
                Nornenia.Unify.Common.ErrorHandling.LogExceptionMessage(e, false);
                MessageBox.Show(e.Message, Localization.JobQueue_ErrorTitle, MessageBoxButton.OK, MessageBoxImage.Error);
                return null;
            }
        }

        /// <summary>
        /// Builds the group choices. The list starts with -1 as "Everyone", and a failed or empty
        /// listing leaves only that entry.
        /// </summary>
        private async Task<List<KeyValuePair<int, string>>> GetAvailableGroups(int selectedGroupId)
        {
            var lookupValues = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(-1, "Everyone")
            };

            var groupResult = await Provider.UserGroup_ListAsync(new Nornenia.API.PrincipalSearchOptions{IncludeGroups=true});
            if (groupResult.IsSuccess && groupResult.Result != null)
            {
                foreach (var group in groupResult.Result.Groups)
                {
                    lookupValues.Add(new KeyValuePair<int, string>(group.Id, group.DisplayName));
                }
            }

            // Keeps the saved choice selectable. For example, a stored id 42 that is not among the
            // listed groups is added as (42, the unknown-group text formatted with 42).
            if (lookupValues.Count(p => selectedGroupId == p.Key) == 0)
            {
                lookupValues.Add(new KeyValuePair<int, string>(selectedGroupId, string.Format(Localization.JobQueue_UnknownGroup, selectedGroupId)));
            }

            return lookupValues;
        }

        /// <summary>
        /// A HierarchyId of 0 shows a warning and lists no schemes. Otherwise the schemes are
        /// listed for the site item with that hierarchy id, using an empty URI when no such item is
        /// found.
        /// </summary>
        private List<KeyValuePair<int, string>> GetAvailableStoragteSchemes(ElementFormat elementFormat, int selectedStorageSchemeId)
        {
            var retVal = new List<KeyValuePair<int, string>>();

            if(elementFormat != null && elementFormat.HierarchyId == 0)
            {
                MessageBox.Show(Localization.JobQueue_CannotFetchStorageSchemes,Localization.JobQueue_ErrorTitle,MessageBoxButton.OK,MessageBoxImage.Warning);
            }
            else 
            {
                var hierarchyItem = this.Provider.GetSiteItemsSync().ByHierarchyId(elementFormat.HierarchyId);
                var itemUri = hierarchyItem != null ? hierarchyItem.ItemUri : string.Empty;
                
                var result = AsyncHelpers.RunSync(()=> Provider.Document_ListStorageSchemes(itemUri));
                
                foreach(var scheme in result.Result)
                {
                    retVal.Add(new KeyValuePair<int, string>(scheme.Id, scheme.Name));
                }
            }

            // As with groups, a stored scheme id that is not listed is appended with the
            // unknown-scheme text, so the saved value still appears in the list.
            if (retVal.Count(p => selectedStorageSchemeId == p.Key) == 0)
                retVal.Add(new KeyValuePair<int, string>(selectedStorageSchemeId, string.Format(Localization.JobQueue_UnknownStorageScheme, selectedStorageSchemeId)));

            return retVal;
        }
    }
}
