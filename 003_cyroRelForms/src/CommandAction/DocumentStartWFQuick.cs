/*
 * Lists the user's workflows as submenu entries that start a workflow on one to five selected
 * documents. GetItemsAsync fetches the workflows and narrows them with a per-folder setting when
 * every selected document shares one short item URL. It then wraps each workflow in a menu item
 * whose Execute calls ExecuteWF. ExecuteWF re-checks the selection, runs ValidateDocumentRights
 * with message boxes enabled, and passes the workflow and document URIs to
 * MainViewModel.ExecuteStartWF. Visibility combines the folder check with a server answer that is
 * cached once per instance.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Forms.CommandAction
{
    [Export(typeof(ICommandAction))]
    [ExportMetadata("Name", "DocumentStartWFQuickCommandAction")]
    [ExportMetadata("Description", "Starts a new Workflow with the selected documents (max 5 docs).")]
    public class DocumentStartWFQuick : BaseCommand, ICommandActionGetItemsAsync
    {
        /// <summary>
        /// Cached answer of the visibility query. Null means it has not been asked yet. A failed
        /// query is stored as false, so the server is not asked again for this instance.
        /// </summary>
        private bool? _shouldbeVisible;

        public override void Execute()
        {
            if (!CanExecute())
                return;

            List<string> selectedDocumentItemUris = UIStateInstance.SelectedDocuments.Select(x => x.ItemUri).ToList();
            foreach (string documentItemUri in selectedDocumentItemUris)
            {
                // Stops at the first document lacking the StartWorkflow right, so the no-right
                // dialog is shown at most once per call.
                if (!HierarchyProvider.Security_IsAllowed(documentItemUri, DocumentRights.StartWorkflow))
                {
                    MessageBoxHelper.ShowNoRightUI(MessageBoxHelper.NoOwner, DocumentRights.StartWorkflow);
                    return;
                }
            }
        }

        /// <summary>
        /// Accepts one to five selected documents (Count &gt; 0 and Count &lt; 6) on an Element,
        /// Elements or FilteredDocuments site. A null selection returns false before Count is read.
        /// </summary>
        public override bool CanExecute()
        {
            if (UIStateInstance.SelectedDocuments != null &&
                UIStateInstance.SelectedDocuments.Count > 0 &&
                UIStateInstance.SelectedDocuments.Count < 6 &&
                       (UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Element ||
                        UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Elements ||
                        UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.FilteredDocuments))
                return true;

            return false;
        }

        /// <summary>
        /// Gives an empty list when the command can run and null when it cannot. The workflow
        /// entries themselves are built by GetItemsAsync.
        /// </summary>
        public override List<CommandActionItem> GetItems()
        {
            if (CanExecute())
            {
                return new List<CommandActionItem>();
            }
            else
            {
                return null;
            }
        }

        public async Task<List<CommandActionItem>> GetItemsAsync()
        {
            List<CommandActionItem> resultRet = new List<CommandActionItem>();
            HierarchyProviderResult<List<Workflow>> result = await HierarchyProvider.Workflow_GetUserWorkflowsAsync();
            if (result.IsSuccess && result.Result != null)
            {
                // Collects the distinct short item URLs of the selection. For example, three
                // documents in the same folder give one entry, while documents from two folders
                // give two entries and take the warning branch.
                List<string> relatedPaths = UIStateInstance.SelectedDocuments.Select(s => new ItemURI(s.ItemUri).ShortItemUrl).Distinct().ToList();
                if (relatedPaths.Count == 1)
                {
                    // The workflow filter is read for the single shared path only.
                    var componentPathSetting = await HierarchyProvider.Setting_GetValueAsync(SettingsName.SwitchWorkflowStartComponentPath, 0, 0, 0, relatedPaths.First());
                    List<string> inumFolderPath = null;
                    if (componentPathSetting.IsSuccess)
                        inumFolderPath = componentPathSetting.Result.ExtractFromCommaSeparated();
                    foreach (Workflow workflow in result.Result)
                    {
                        // A failed, missing or empty setting means no filter. Otherwise a workflow
                        // is kept only when its FullRequestPath exactly matches one entry of the
                        // parsed list.
                        if (inumFolderPath == null || inumFolderPath.Count == 0 || inumFolderPath.Contains(workflow.FullRequestPath))
                            resultRet.Add(BuildCommandAction(workflow));
                    }
                }
                else
                {
                    _log.Warning("DocumentStartWFQuick: GetItemsAsync: multiple Folder Locations found for all Document ItemUris, this is not supported!");
                }
            }

            // Reached with an empty list when the fetch failed, the result was null, the documents
            // span several folders, or the filter excluded everything. A single placeholder item
            // with the no-workflows header is then added, with no Execute delegate, so the
            // returned list is never empty.
            if (resultRet.Count == 0)
            {
                resultRet.Add(new CommandActionItem { Header = Localization.WF_NoWorkflowsFound});
            }

            return resultRet;
        }

        private CommandActionItem BuildCommandAction(Workflow workflowItem)
        {
            CommandActionItem commandActionItem = new CommandActionItem();
            commandActionItem.IsEnabled = true;
            commandActionItem.Header = workflowItem.Name;
            // Both lambdas capture workflowItem, so each menu entry checks and starts its own
            // workflow.
            commandActionItem.CanExecute = () => CanExecuteWF(workflowItem);
            commandActionItem.Execute = () => ExecuteWF(workflowItem);
            return commandActionItem;
        }

        public override bool ShouldBeVisible()
        {
            // The short-circuit means the blocking server query in GetVisibleForUser only runs
            // when the folder check passes.
            if (IsValidFolderItemUri() && GetVisibleForUser())
                return true;

            return false;
        }

        private bool GetVisibleForUser()
        {
            if (!_shouldbeVisible.HasValue)
            {
                // RunSync blocks the calling thread until the async visibility query completes.
                HierarchyProviderResult<bool> shouldbeVisible = AsyncHelpers.RunSync<HierarchyProviderResult<bool>>(() => HierarchyProvider.Workflow_VisibleForUserAsync());
                if (shouldbeVisible.IsSuccess)
                    _shouldbeVisible = shouldbeVisible.Result;
                else
                    _shouldbeVisible = false;
            }

            return _shouldbeVisible.Value;
        }

        /// <summary>
        /// The workflow argument is not consulted; every entry is enabled by the same selection
        /// rule as CanExecute.
        /// </summary>
        public bool CanExecuteWF(Workflow wf)
        {
            return CanExecute();
        }

        public void ExecuteWF(Workflow wf)
        {
            if (!CanExecuteWF(wf))
                return;

            List<string> selectedDocumentItemUris = UIStateInstance.SelectedDocuments.Select(x => x.ItemUri).ToList();

            // ValidateDocumentRights returns true when a right is missing, so true here means
            // abort after the message box.
            if (ValidateDocumentRights(selectedDocumentItemUris, wf, true))
                return;

            MainViewModel.ExecuteStartWF(wf, selectedDocumentItemUris);
        }

        /// <summary>
        /// Returns true as soon as a check fails. First, every document must allow ViewContents.
        /// When a workflow is given, workflows whose FullRequestPath contains any entry of the
        /// proposals setting skip the StartWorkflow check. For example, with the entry "X" and the
        /// path "a/X/b", the method returns false right away. Otherwise every document must also
        /// allow StartWorkflow.
        /// </summary>
        private bool ValidateDocumentRights(List<string> documentItemUris, Workflow wf = null, bool showMessageBox = false)
        {
            foreach (string documentItemUri in documentItemUris)
            {
                if (!HierarchyProvider.Security_IsAllowed(documentItemUri, DocumentRights.ViewContents))
                {
                    if (showMessageBox)
                        MessageBoxHelper.ShowNoRightUI(MessageBoxHelper.NoOwner, DocumentRights.ViewContents);
                    return true;
                }
            }

            if (wf != null)
            {
                List<string> proposalsElementUris = HierarchyProvider.HierarchySettingsProvider[SettingsName.SwitchWorkflowProposalsComponentPath].ExtractFromCommaSeparated();
                if (proposalsElementUris is not null && proposalsElementUris.Count > 0 &&
                    !String.IsNullOrEmpty(wf.FullRequestPath) && proposalsElementUris.Exists(m => wf.FullRequestPath.Contains(m)))
                    return false;

                foreach (string documentItemUri in documentItemUris)
                {
                    if (!HierarchyProvider.Security_IsAllowed(documentItemUri, DocumentRights.StartWorkflow))
                    {
                        if (showMessageBox)
                            MessageBoxHelper.ShowNoRight(MessageBoxHelper.NoOwner, DocumentRights.StartWorkflow);
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resolved from CommonService on each access rather than stored.
        /// </summary>
        private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;
    }
}
