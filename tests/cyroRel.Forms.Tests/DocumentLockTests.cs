using System.Reflection;
using cyroRel.API;
using cyroRel.Forms.CommandAction;
using Nornenia.Unify.Common;
using CheckOutStatus = cyroRel.API.Service.CheckOutStatus;

namespace cyroRel.Forms.Tests;

// DocumentLock.ShouldBeVisible: offered when a selected document is not checked out or is checked out by another user,
// never in the recycled documents view.
public class DocumentLockTests
{
    private static HierarchyDocument Doc(ItemStatuses status, CheckOutStatus checkout) =>
        new() { ItemStatus = status, CheckoutStatus = (int)checkout };

    private static bool Visible(string folder, params HierarchyDocument[] documents)
    {
        var state = new UIStateServiceBasic { SelectedHierarchyElementStringItemUri = folder, SelectedDocuments = documents.ToList() };
        var command = new DocumentLock();
        command.Initialize(DispatchProxy.Create<IHierarchyProvider, SearchQueryFormatterOperatorTests.NoProvider>(), state, null);
        return command.ShouldBeVisible();
    }

    [Fact]
    public void Lock_is_offered_for_documents_not_checked_out_by_the_user_and_never_in_the_recycle_bin()
    {
        var mine = Doc(ItemStatuses.Locked, CheckOutStatus.CheckedOut);
        var others = Doc(ItemStatuses.Locked, CheckOutStatus.CheckedOutByOther);
        Assert.False(Visible("nornenia-item://hierarchy=7", mine));
        Assert.True(Visible("nornenia-item://hierarchy=7", mine, others));
        Assert.True(Visible("nornenia-item://hierarchy=7", Doc(ItemStatuses.Nothing, CheckOutStatus.NotSet)));
        Assert.False(Visible("recycleddocuments", others));
    }
}

// DocumentActivate.ShouldBeVisible: restoring is offered for a selected version, not for the current document.
public class DocumentActivateTests
{
    private const string Doc = "nornenia-item://hierarchy=51@path=78$-4369\\,82$-8918@eid=0000000000100720190809100646111220001";

    private static bool Visible(string itemUri)
    {
        var state = new UIStateServiceBasic { SelectedDocumentsItemUris = new List<string> { itemUri } };
        var command = new DocumentActivate();
        command.Initialize(DispatchProxy.Create<IHierarchyProvider, SearchQueryFormatterOperatorTests.NoProvider>(), state, null);
        return command.ShouldBeVisible();
    }

    [Fact]
    public void Activate_is_offered_for_a_version_only()
    {
        Assert.True(Visible(Doc + "@version=2"));
        Assert.False(Visible(Doc));
    }
}
