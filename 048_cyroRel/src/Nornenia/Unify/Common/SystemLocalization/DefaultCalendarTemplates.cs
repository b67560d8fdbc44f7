/*
 * Negative ids -6000 to -6005: summary, description and location templates for reminders and for
 * search forms.
 */
namespace Nornenia.Unify.Common.SystemLocalization
{
    public enum DefaultCalendarTemplates
    {
        ReminderSummary          = -6000,
        ReminderDescription      = -6001,
        ReminderLocation         = -6002,
        SearchFormSummary        = -6003,
        SearchFormDescription    = -6004,
        SearchFormLocation       = -6005,
    }
}
