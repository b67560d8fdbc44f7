/*
 * Chooses which items receive an item note: none, the main item, additional items, or all.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public enum ItemNoteTargetType
    {
        None,

        Item,

        AdditionalItems,

        All
    }
}
