
/*
 * Command that deletes the purge request of the selected element. It is allowed only when at most
 * one element is selected and that element lies under the configured purge-request folder.
 */
namespace cyroRel.API.PurgeRequest
{
    public class PurgeRequestCancel : SharedCommandActionBase<bool>
    {
        public PurgeRequestCancel(IHierarchyProvider hierarchyProvider, IUIStateService stateService) : base(hierarchyProvider, stateService)
        {
        }

        public override async Task<bool> ExecuteAsync()
        {
            // CanExecute is checked again here, so a direct call with an invalid selection returns
            // false instead of reaching the provider.
            if (!this.CanExecute())
            {
                return false;
            }

            (await this.hierarchyProvider.PurgeRequest_DeleteAsync(this.stateService.SelectedHierarchyElementStringItemUri))
                .ResultOrThrow();
            // A failed delete throws from ResultOrThrow, so true means the provider reported
            // success.
            return true;
        }

        public override bool CanExecute()
        {
            // A null selection array counts as acceptable; the folder check still needs a selected
            // URI and gives false without one.
            return (this.stateService.SelectedHierarchyElements == null || this.stateService.SelectedHierarchyElements.Length == 1)
                    && PurgeRequestFinish.IsChildOfPurgeRequest(this.hierarchyProvider, this.stateService.SelectedHierarchyElementItemURI);
        }

        public override bool ShouldBeVisible()
        {
            return PurgeRequestFinish.IsChildOfPurgeRequest(this.hierarchyProvider, this.stateService.SelectedHierarchyElementItemURI);
        }
    }
}
