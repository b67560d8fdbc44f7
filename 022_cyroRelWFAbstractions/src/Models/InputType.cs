/*
 * Enum of input kinds; None comes first and is therefore the default.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public enum InputType
    {
        None,
        Number,
        Date,
        Text
    }
}
