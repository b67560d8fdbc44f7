/*
 * Turns one transfer authorization result, or a group of them, into a visual for items that cannot
 * be transferred.
 */
using cyroRel.Common;
using cyroRel.Common.ItemOperations;

namespace cyroRel.Forms.Controls.Import;

public interface ICannotTransferElementVisualFormatter
{
    Task<CannotTransferElementVisual> Format(AuthorizeForTransferResultGroup itemGroup);
    Task<CannotTransferElementVisual> Format(AuthorizeForTransferResult item);
}
