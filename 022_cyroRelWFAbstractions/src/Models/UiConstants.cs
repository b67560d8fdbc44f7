/*
 * Date and date-time format strings for UI controls; the date-time format stops at minutes.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public static class UiConstants
    {
        public const string DateTimeControlFormat = "yyyy-MM-ddTHH:mm";
        public const string DateControlFormat = "yyyy-MM-dd";
    }
}
