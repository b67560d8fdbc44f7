/*
 * Enum of property rework modes, with None as the default value.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public enum PropertyReworkType
    {
        None,
        FillWithUserLanguage,
        TrimDictionaryValues,
        Variable,
        Localization
    }
}
