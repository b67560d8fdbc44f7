/*
 * Two command actions run a purge request on the selected tree item and then update the tree. Each
 * runs its PurgeRequest synchronously through AsyncHelpers.RunSync and only continues after it
 * returns. Cancel removes the node and refreshes its parent; finish may start a workflow and then
 * refreshes the node itself. Any exception is logged and shown as a failure message, with known
 * error texts added by PurgeRequestHelper.
 */
using cyroRel.API.Events;
using cyroRel.Common;
using cyroRel.Forms.Helpers;
using cyroRel.Utils;
using Nornenia.Unify.CommonItemURI;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.CommandAction
{
    public partial class FolderPurgeRequestCancel
    {
        /// <summary>Deletes the selected purge request; its node leaves the tree and the parent is refreshed.</summary>
        public override void Execute()
        {
            if (!CanExecute())
                return;

            // The URI is read before the try so the catch block can still log it when ExecuteAsync
            // throws.
            var purgeRequestUri = SelectedHierarchyElementStringItemUri;
            try
            {
                // A false result ends the command quietly: the tree is not touched and no message
                // is shown.
                if (!AsyncHelpers.RunSync(() => PurgeRequest.ExecuteAsync()))
                    return;

                // An item with no parent gives a null URL, and the DeleteRefresh then carries no
                // payload, so only the deleted node is handled.
                var parentUri = new ItemURI(purgeRequestUri).Parent?.Url;
                DeleteCompletedRefresh(new List<DeleteRefresh>
                {
                    new DeleteRefresh(false, purgeRequestUri, parentUri == null ? null : TreeItemUriRefreshPayload.UpdateItemWithChilds(parentUri, parentUri))
                });
            }
            catch (Exception ex)
            {
                _log.Error(ex, "{Verb} failed for {ItemUri}", VERB, purgeRequestUri);
                MessageBoxHelper.ShowFailure(PurgeRequestHelper.AddKnownErrors(Localization.PurgeRequest_ErrorCancel, ex));
            }
        }
    }

    public partial class FolderPurgeRequestFinish
    {
        /// <summary>Finishes the selected purge request; with a confirmation workflow configured, that workflow is started
        /// on the request. The request's node is refreshed (its state changed).</summary>
        public override void Execute()
        {
            if (!CanExecute())
                return;

            var purgeRequestUri = SelectedHierarchyElementStringItemUri;
            try
            {
                // Here ExecuteAsync returns a workflow, and null means there is none to start.
                // Otherwise the workflow is started with the request's URI as its only item.
                var workflow = AsyncHelpers.RunSync(() => PurgeRequest.ExecuteAsync());
                if (workflow != null)
                    MainViewModel.ExecuteStartWF(workflow, new List<string> { purgeRequestUri });

                // The node is refreshed whether or not a workflow was started.
                EventAggregator.GetEvent<TreeItemUriRefresh>().Publish(TreeItemUriRefreshPayload.UpdateItemWithChilds(purgeRequestUri, purgeRequestUri));
            }
            catch (Exception ex)
            {
                _log.Error(ex, "{Verb} failed for {ItemUri}", VERB, purgeRequestUri);
                // The INVALID_WORKFLOWS error code gets its own configuration text, without the
                // additions from AddKnownErrors. Every other exception goes through
                // AddKnownErrors.
                var text = ex is cyroRelException ce && ce.ErrorCode == cyroRelStatus.INVALID_WORKFLOWS
                    ? Localization.PurgeRequest_ErrorFinishWorkflowConfig
                    : PurgeRequestHelper.AddKnownErrors(Localization.PurgeRequest_ErrorFinish, ex);
                MessageBoxHelper.ShowFailure(text);
            }
        }
    }
}
