/*
 * Exported command action that lets the user cancel a folder purge request. Initialize builds the
 * PurgeRequestCancel helper, and the visibility and execute checks defer to it.
 * DeleteCompletedRefresh turns a batch of DeleteRefresh records into tree events: first an
 * optional recycle-bin reinitialize, then item refreshes in order, then distinct remove-all URIs.
 * It also empties the list it was given.
 */
namespace cyroRel.Forms.CommandAction;

using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.API;
using cyroRel.API.PurgeRequest;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Prism.Events;

[Export(typeof(ICommandAction))]
[ExportMetadata("Name", "FolderPurgeRequestCancelCommandAction")]
[ExportMetadata("Description", "Cancels a purge request (only allowed if not confirmed or started).")]
public partial class FolderPurgeRequestCancel : BaseCommand
{
    private const string VERB = "FolderPurgeRequestCancel";
    public override void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uIStateInstance,
        IEventAggregator eventAggregator)
    {
        base.Initialize(hierarchyProvider, uIStateInstance, eventAggregator);
        // Created after base initialization so it receives the base's UIStateInstance along with
        // the hierarchy provider.
        PurgeRequest = new PurgeRequestCancel(hierarchyProvider, UIStateInstance);
    }

    private PurgeRequestCancel PurgeRequest { get; set; }

    private void DeleteCompletedRefresh(List<DeleteRefresh> refresh)
    {
        // One recycle-bin reinitialize is published if any record asks for it, however many
        // records do.
        if (refresh.Any(a => a.TreeReInitializeAndSelectEventForRecycler))
        {
            EventAggregator.GetEvent<TreeReInitializeAndSelectEvent>()
                .Publish(TreeReInitializeAndSelectArguments.Create(HierarchySiteType.RecycleBin));
        }

        var refreshTreeItems = refresh.Select(a => a.TreeItemUriRefresh).Where(a => a != null).ToArray();
        // Clears the selection on every payload except the last, so only the final refresh selects
        // items. For example, payloads A, B, C reverse to C, B, A; skipping C clears A and B.
        refreshTreeItems.Reverse().Skip(1).ForEach(a => a.ItemUrisToSelect = null);
        foreach (var refreshTreeItem in refreshTreeItems)
        {
            EventAggregator.GetEvent<TreeItemUriRefresh>().Publish(refreshTreeItem);
        }

        // Null or empty URIs are skipped, and Distinct publishes each URI once even when several
        // records share it.
        foreach (var removeTreeItemUri in refresh.Select(a => a.TreeItemUriRemoveAll).Where(a => !string.IsNullOrEmpty(a)).Distinct())
        {
            EventAggregator.GetEvent<TreeItemUriRemoveAll>().Publish(removeTreeItemUri);
        }

        // Empties the caller's list so the same records are not published again.
        refresh.Clear();
    }
    
    public override bool ShouldBeVisible()
    {
        // Before Initialize has run, the helper is null and the command reports hidden.
        return PurgeRequest?.ShouldBeVisible() ?? false;
    }

    public override bool CanExecute()
    {
        return PurgeRequest?.CanExecute() ?? false;
    }
    private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;

    /// <summary>
    /// Immutable record of the tree updates one deletion needs.
    /// </summary>
    private class DeleteRefresh(bool treeReInitializeAndSelectEventForRecycler, string treeItemUriRemoveAll, TreeItemUriRefreshPayload treeItemUriRefresh)
    {
        public bool TreeReInitializeAndSelectEventForRecycler { get; } = treeReInitializeAndSelectEventForRecycler;
        public string TreeItemUriRemoveAll { get; } = treeItemUriRemoveAll;
        public TreeItemUriRefreshPayload TreeItemUriRefresh { get; } = treeItemUriRefresh;
    }
}
