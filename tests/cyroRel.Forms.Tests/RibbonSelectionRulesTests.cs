using System.Runtime.CompilerServices;
using cyroRel.API;
using cyroRel.Forms.CommandAction;
using cyroRel.SharedRibbon;
using Nornenia.Unify.Common;

// The ribbon rules and the retriever share process-wide state (CommandActionManager, the event aggregator): run the tests one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cyroRel.Forms.Tests;

// RibbonButtonStateChecker on a made selection (ClipboardChangedEvent → GroupActions, the path that runs without the WPF dispatcher).
public class RibbonSelectionRulesTests
{
    [Fact]
    public void Email_is_enabled_for_selected_documents_of_a_folder_only_and_an_unregistered_action_disables_its_button()
    {
        var state = new UIStateServiceBasic { SelectedDocuments = [new HierarchyDocument()], SelectedHierarchySiteType = HierarchySiteType.Folder };
        var email = new DocumentSendAsEmail();
        email.Initialize(null, state, null);
        CommandActionManager.Register(email);
        var ribbon = new RibbonButtonStateCheckerTests.RecordingRibbon();
        _ = new RibbonButtonStateChecker(ribbon, (MainViewModel)RuntimeHelpers.GetUninitializedObject(typeof(MainViewModel)));
        var clipboardChanged = EventAggregatorService.Instance.EventAggregator.GetEvent<ClipboardChangedEvent>();

        clipboardChanged.Publish(null);
        Assert.Null(ribbon.Enabled[RibbonButtonType.Email]);             // null = enabled by the system state
        Assert.False(ribbon.Enabled[RibbonButtonType.ClearSelection]);   // ClearSelection is not registered

        state.SelectedHierarchySiteType = HierarchySiteType.Workspace;
        clipboardChanged.Publish(null);
        Assert.False(ribbon.Enabled[RibbonButtonType.Email]);
    }
}
