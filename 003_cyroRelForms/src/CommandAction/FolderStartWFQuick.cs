/*
 * Offers a menu command that lists the user's workflows for a selected folder and starts the
 * chosen workflow on that folder. CanExecute decides from the site type and the selected element
 * whether the command applies. GetItemsAsync builds one menu item per workflow allowed by the
 * folder's FilterForWorkflows setting, and each item's delegates call back into CanExecuteWF and
 * ExecuteWF. ValidateFolderRights is shared by ShouldBeVisible and ExecuteWF and returns true when
 * a right is missing. Whether workflows are visible for the user is asked once and cached per
 * instance.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Nornenia.Security;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "FolderStartWFQuickCommandAction")]
    [ExportMetadata("Description", "Starts a new Workflow with the selected folder.")]
    public class FolderStartWFQuick : BaseCommandWithArgument, ICommandActionWithArgumentGetItemsAsync
    {
        /// <summary>
        /// Caches the Workflow_VisibleForUserAsync answer. Null means not yet asked, and a failed
        /// call is stored as false, so it is not retried for this instance.
        /// </summary>
        bool? _shouldbeVisible;

        /// <summary>
        /// Shows the no-right message when the selected folder lacks the Create right; workflows
        /// themselves are started through each item's ExecuteWF.
        /// </summary>
        public override void Execute(object argument)
        {
            if (!CanExecute(argument))
            {
                return;
            }

            LazyHierarchyElement folder = SelectedHierarchyElement(argument);

            if (!HierarchyProvider.Security_IsAllowed(folder?.ItemUri, FolderRights.Create))
            {
                MessageBoxHelper.ShowNoRightUI(MessageBoxHelper.NoOwner, FolderRights.Create);
                return;
            }
        }

        public override bool CanExecute(object argument)
        {
            HierarchySiteType siteType = SelectedHierarchySiteType(argument);

            if (siteType == HierarchySiteType.Team || siteType == HierarchySiteType.Local || siteType == HierarchySiteType.Community)
            {
                LazyHierarchyElement selectedFolder = SelectedHierarchyElement(argument);

                // Rejects missing items, files, the fixed special URIs and URIs with the fixed
                // hierarchy prefix. The empty check runs before StartsWith, so StartsWith is never
                // called on a null ItemUri.
                if (selectedFolder?.Item == null || string.IsNullOrEmpty(selectedFolder.ItemUri) || selectedFolder.Item.ElementType == ElementType.File || string.Equals(selectedFolder.ItemUri, "shareddocuments") || string.Equals(selectedFolder.ItemUri, "favorites") || string.Equals(selectedFolder.ItemUri, "favoritesearches") || selectedFolder.ItemUri.StartsWith("nornenia-item://hierarchy=0@sf="))
                {
                    return false;
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an empty list when the command applies and null otherwise; the actual entries
        /// come from GetItemsAsync.
        /// </summary>
        public override List<CommandActionItem> GetItems(object argument)
        {
            if (CanExecute(argument))
            {
                return new List<CommandActionItem>();
            }
            return null;
        }

        public async Task<List<CommandActionItemWithArguments>> GetItemsAsync(object argument)
        {
            List<CommandActionItemWithArguments> resultRet = new List<CommandActionItemWithArguments>();
            var result = await HierarchyProvider.Workflow_GetUserWorkflowsAsync();

            if (result.IsSuccess && result.Result != null)
            {
                // The setting is read with the selected element's URI. If the read fails, the
                // filter list stays null and every workflow is kept.
                var settingResult = await HierarchyProvider.Setting_GetValueAsync(SettingsName.FilterForWorkflows, 0, 0, 0, SelectedHierarchyElement(argument).ItemUri);

                List<string> filterForWorkflowsPaths = null;
                if (settingResult.IsSuccess)
                {
                    filterForWorkflowsPaths = settingResult.Result.ExtractFromCommaSeparated();
                }

                // List.Contains compares whole strings, so a workflow's FullRequestPath must equal
                // a filter entry exactly, unlike the substring test in ValidateFolderRights.
                foreach (Workflow workflowItem in result.Result)
                {
                    // using setting to find right workflows
                    if (filterForWorkflowsPaths == null || filterForWorkflowsPaths.Count == 0 || filterForWorkflowsPaths.Contains(workflowItem.FullRequestPath))
                    {
                        resultRet.Add(BuildCommandAction(workflowItem));
                    }
                }
            }

            if (resultRet.Count == 0) // no right findings 
            {
                // The placeholder gets only a header, with no Execute or CanExecute delegate.
                resultRet.Add(new CommandActionItemWithArguments { Header = Localization.WF_NoWorkflowsFound });
            }

            return resultRet;
        }

        private CommandActionItemWithArguments BuildCommandAction(Workflow workflowItem)
        {
            CommandActionItemWithArguments item = new CommandActionItemWithArguments { IsEnabled = true };
            item.Header = workflowItem.Name;
            // Each delegate captures its own workflowItem, so every menu item checks and starts
            // the workflow it was built for.
            item.CanExecute = delegate (object a) { return CanExecuteWF(a, workflowItem); };
            item.Execute = delegate (object a) { ExecuteWF(a, workflowItem); };
            return item;
        }

        public override bool ShouldBeVisible(object argument) // should be visible for the user if it's a folder
        {
            (bool result, HierarchyElement folder) = IsValidFolder(argument);

            if (result)
            {
                if (GetVisibleForUser())
                {
                    // ValidateFolderRights returns true when a right is missing, hence the
                    // negation. With no workflow passed, only CreateFile is checked here.
                    if (!ValidateFolderRights(folder?.ItemUri))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private bool GetVisibleForUser()
        {
            if (_shouldbeVisible == null)
            {
                // Blocks on the async call only on the first request; later calls read the cached
                // value.
                var result = AsyncHelpers.RunSync(() => HierarchyProvider.Workflow_VisibleForUserAsync());

                if (result.IsSuccess)
                {
                    _shouldbeVisible = result.Result;
                }
                else
                {
                    // default
                    _shouldbeVisible = false;
                }
            }

            return _shouldbeVisible.Value;
        }

        public bool CanExecuteWF(object argument, Workflow wf)
        {
            return CanExecute(argument);
        }

        public void ExecuteWF(object argument, Workflow wf)
        {
            if (!CanExecuteWF(argument, wf)) // already includes !CanExecute
            {
                return;
            }

            // Uses the folder from the argument, so the folder started on is the one checked by
            // CanExecute.
            string selectedFolderUri = SelectedHierarchyElement(argument).ItemUri;

            // A true result means a right is missing, and the message box has already been shown.
            if (ValidateFolderRights(selectedFolderUri, wf, true))
            {
                return;
            }

            // Passes the folder URI as a one-element collection.
            MainViewModel.ExecuteStartWF(wf, [selectedFolderUri]);
        }

        private bool ValidateFolderRights(string folderItemUri, Workflow wf = null, bool showMessageBox = false)
        {
            if (!HierarchyProvider.Security_IsAllowed(folderItemUri, FolderRights.CreateFile))
            {
                if (showMessageBox)
                {
                    MessageBoxHelper.ShowNoRightUI(MessageBoxHelper.NoOwner, FolderRights.CreateFile);
                }
                return true;
            }

            if (wf != null)
            {
                // Entries are matched as substrings: with the entry Sales and the path
                // /Flows/Sales/Order, the Create check below is skipped and CreateFile alone is
                // enough.
                List<string> filterForWorkflowsPaths = HierarchyProvider.HierarchySettingsProvider[SettingsName.ReRightWorkflows].ExtractFromCommaSeparated();
                // rerights required?
                if (filterForWorkflowsPaths != null && filterForWorkflowsPaths.Count > 0 && !string.IsNullOrEmpty(wf.FullRequestPath) && filterForWorkflowsPaths.Exists(m => wf.FullRequestPath.Contains(m)))
                {
                    return false;
                }

                // Workflows not matched above also need the Create right on the folder.
                if (!HierarchyProvider.Security_IsAllowed(folderItemUri, FolderRights.Create))
                {
                    if (showMessageBox)
                    {
                        MessageBoxHelper.ShowNoRightUI(MessageBoxHelper.NoOwner, FolderRights.Create);
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Fetched from CommonService on every access rather than stored.
        /// </summary>
        private IMessageBoxHelper MessageBoxHelper
        {
            get { return CommonService.MessageBoxHelper; }
        }

    }
}
