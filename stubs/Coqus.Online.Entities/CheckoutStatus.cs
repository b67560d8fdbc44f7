// Stand-in for the Coqus Online entity types (not in the repo, served by no registry): the one member
// 003's DocumentLock compares a document's check-out state with. The check-out states this product's
// server sends (059 CheckOutStatus: NotSet 0 … CheckedOutByOther 4) have no linked-item restriction,
// so the member takes the next free number and no document of that server is in this state.
namespace Coqus.Online.Entities.DocumentStatus
{
    public enum CheckoutStatus
    {
        /// <summary>Checked out because of a restriction on a linked item (DocumentLock reports it instead of locking).</summary>
        CheckedOut_LinkedItemRestriction = 5,
    }
}
