/*
 * Builds UI states with chosen selected documents and folder URIs, initializes a DocumentLock on
 * each, and reads ShouldBeVisible. The hierarchy provider is a proxy that answers false or null to
 * every call.
 */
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
    /// <summary>
    /// Doc sets an item status and a checkout status; the checkout status is stored as its int
    /// value.
    /// </summary>
    private static HierarchyDocument Doc(ItemStatuses status, CheckOutStatus checkout) =>
        new() { ItemStatus = status, CheckoutStatus = (int)checkout };

    private static bool Visible(string folder, params HierarchyDocument[] documents)
    {
        // The folder URI goes into SelectedHierarchyElementStringItemUri, and "recycleddocuments"
        // there marks the recycled documents view.
        var state = new UIStateServiceBasic { SelectedHierarchyElementStringItemUri = folder, SelectedDocuments = documents.ToList() };
        var command = new DocumentLock();
        // NoProvider, borrowed from the search formatter tests, answers every provider call with
        // false or null; the third argument is null.
        command.Initialize(DispatchProxy.Create<IHierarchyProvider, SearchQueryFormatterOperatorTests.NoProvider>(), state, null);
        return command.ShouldBeVisible();
    }

    [Fact]
    public void Lock_is_offered_for_documents_not_checked_out_by_the_user_and_never_in_the_recycle_bin()
    {
        var mine = Doc(ItemStatuses.Locked, CheckOutStatus.CheckedOut);
        var others = Doc(ItemStatuses.Locked, CheckOutStatus.CheckedOutByOther);
        Assert.False(Visible("nornenia-item://hierarchy=7", mine));
        // One document checked out by another user is enough to offer the lock, even alongside one
        // the user has checked out.
        Assert.True(Visible("nornenia-item://hierarchy=7", mine, others));
        // A document with no item status and no checkout status also gets the lock.
        Assert.True(Visible("nornenia-item://hierarchy=7", Doc(ItemStatuses.Nothing, CheckOutStatus.NotSet)));
        // In the recycled documents view the lock stays hidden, even for a document another user
        // has checked out.
        Assert.False(Visible("recycleddocuments", others));
    }
}
