/*
 * Command that finishes the purge request of the selected element. When a purge-request workflow
 * path is configured, it returns the single user workflow that matches it. Enabling and visibility
 * use IsChildOfPurgeRequest, which PurgeRequestCancel also calls.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API.PurgeRequest
{
    public class PurgeRequestFinish : SharedCommandActionBase<Workflow>
    {
        public PurgeRequestFinish(IHierarchyProvider hierarchyProvider, IUIStateService stateService) : base(hierarchyProvider, stateService)
        {
        }

        public override async Task<Workflow?> ExecuteAsync()
        {
            if (!this.CanExecute())
            {
                return null;
            }

            // An empty setting means no workflow is configured; the request is then finished
            // without looking up workflows.
            var wfRequestPath = hierarchyProvider.HierarchySettingsProvider.Convert(SettingsName.PurgeRequestWorkflow, string.Empty);
            Workflow workflow = null!;
            if (!string.IsNullOrEmpty(wfRequestPath))
            {
                // Matching is a substring test on FullRequestPath, so a short configured path can
                // match several workflows; null entries fail the == true test and are skipped.
                var workflows = (await hierarchyProvider.Workflow_GetUserWorkflowsAsync())
                    .ResultOrThrow()
                    .Where(w => w?.FullRequestPath.Contains(wfRequestPath) == true)
                    .ToList();

                // Exactly one match is required. Zero or several matches are logged with their
                // paths and names and raise INVALID_WORKFLOWS before anything is finished.
                if (workflows.Count != 1)
                {
                    var found = workflows.Count == 0 ? "<nothing found>" : string.Join("\r\n", workflows.Select(w => $"  '{w.FullRequestPath}' - '{w.Name}'"));
                    log.Error($"The confirmation workflow could not be started because it's not configured correctly! Found Workflows:\r\n" + found);
                    throw new cyroRelException(cyroRelStatus.INVALID_WORKFLOWS, nameof(ExecuteAsync));
                }

                workflow = workflows[0];
            }

            (await hierarchyProvider.PurgeRequest_FinishAsync(stateService.SelectedHierarchyElementStringItemUri, workflow == null))
                .ResultOrThrow();
            // This is null when no workflow path is configured; in that case
            // PurgeRequest_FinishAsync above was called with true as its second argument.
            return workflow;
        }

        public override bool CanExecute()
        {
            return (this.stateService.SelectedHierarchyElements == null || this.stateService.SelectedHierarchyElements.Length == 1)
                    && IsChildOfPurgeRequest(this.hierarchyProvider, this.stateService.SelectedHierarchyElementItemURI);
        }

        public override bool ShouldBeVisible()
        {
            return IsChildOfPurgeRequest(this.hierarchyProvider, this.stateService.SelectedHierarchyElementItemURI);
        }

        /// <summary>
        /// Returns true only when a URI is given, the PurgeRequestFolder setting is non-empty, and
        /// that folder reports the given URI as its child; any missing piece gives false.
        /// </summary>
        public static bool IsChildOfPurgeRequest(IHierarchyProvider hierarchyProvider, ItemURI? folder)
        {
            if(folder != null)
            {
                var prUri = hierarchyProvider.HierarchySettingsProvider[SettingsName.PurgeRequestFolder];
                if (!string.IsNullOrEmpty(prUri))
                {
                    var prFolder = new ItemURI(prUri);
                    return prFolder.IsChild(folder);
                }
            }

            return false;
        }
    }
}
