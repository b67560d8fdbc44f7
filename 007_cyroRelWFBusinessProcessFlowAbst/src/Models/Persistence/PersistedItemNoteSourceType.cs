/*
 * Stored form of ItemNoteSourceType, with the same members in the same order.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models.Persistence
{
    public enum PersistedItemNoteSourceType
    {
        Template,
        Inline,
    }
}
