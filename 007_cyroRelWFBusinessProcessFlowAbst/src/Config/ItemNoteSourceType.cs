/*
 * Chooses whether item note text comes from a template or from inline script.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Config
{
    public enum ItemNoteSourceType
    {
        Template,
        Inline,
    }
}
