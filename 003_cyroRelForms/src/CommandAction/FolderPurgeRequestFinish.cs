/*
 * Exported command action that finishes a user's purge request and starts its confirmation
 * workflow. Initialize builds a PurgeRequestFinish helper, and the visibility and execute checks
 * defer to it.
 */
namespace cyroRel.Forms.CommandAction;

using System.ComponentModel.Composition;
using cyroRel.API;
using cyroRel.API.PurgeRequest;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Unify.Common;
using Prism.Events;

[Export(typeof(ICommandAction))]
[ExportMetadata("Name", "FolderPurgeRequestFinishCommandAction")]
[ExportMetadata("Description", "Finishes the creation of a purge request by a user and starts the confirmation workflow.")]
public partial class FolderPurgeRequestFinish : BaseCommand
{
    private const string VERB = "FolderPurgeRequestFinish";
    public override void Initialize(IHierarchyProvider hierarchyProvider, IUIStateService uIStateInstance,
        IEventAggregator eventAggregator)
    {
        base.Initialize(hierarchyProvider, uIStateInstance, eventAggregator);
        // Built after base initialization so it uses the base's UIStateInstance.
        PurgeRequest = new PurgeRequestFinish(hierarchyProvider, UIStateInstance);
    }

    private PurgeRequestFinish PurgeRequest { get; set; }
    
    public override bool ShouldBeVisible()
    {
        // Returns false until Initialize has created the helper.
        return PurgeRequest?.ShouldBeVisible() ?? false;
    }

    public override bool CanExecute()
    {
        // Like visibility, this is false before Initialize and otherwise is whatever
        // PurgeRequestFinish decides.
        return PurgeRequest?.CanExecute() ?? false;
    }
    private IMessageBoxHelper MessageBoxHelper => CommonService.MessageBoxHelper;
}
