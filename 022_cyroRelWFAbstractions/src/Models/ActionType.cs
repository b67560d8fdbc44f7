/*
 * Enum of action kinds; Undefined comes first, so it is the default value.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public enum ActionType
    {
        Undefined,
        OpenPage,
        Submit
    }
}
