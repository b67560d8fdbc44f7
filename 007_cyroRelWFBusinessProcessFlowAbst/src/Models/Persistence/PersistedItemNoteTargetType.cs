/*
 * Stored form of ItemNoteTargetType, with the same members in the same order.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence
{
    public enum PersistedItemNoteTargetType
    {
        None,

        Item,

        AdditionalItems,

        All
    }
}
