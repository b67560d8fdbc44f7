/*
 * Checks that the tokens CalendarHelper builds from a reminder fill a template. Token names match
 * regardless of case, unknown placeholders become empty, and a date given without a DateTimeKind
 * is written as 2025-03-04 09:15:00Z.
 */
using cyroRel.Common;
using Nornenia.Unify.Common;

namespace cyroRel.Common.Tests;

public class CalendarHelperTests
{
    [Fact]
    public void Reminder_template_is_filled_from_the_reminder_tokens()
    {
        ICalendarHelper helper = new CalendarHelper();
        var reminder = new Reminder
        {
            Reason = "Check the contract",
            Breadcrumb = "MYSITE / Leon / contract.docx",
            Priority = ReminderPriority.High,
            ReminderDate = new DateTime(2025, 3, 4, 9, 15, 0),
            CreatorUserDisplayName = "Leon",
        };
        var tokens = helper.ReminderTokens(reminder, "https://web/view/1", "https://web/mini/1", "leon@example.org");

        // {REASON} and {priority} differ in case from each other yet are both filled;
        // {noSuchToken} disappears from the result.
        var text = helper.FormatTemplate("{REASON} ({priority}) in {breadcrumb}, by {creatorName} <{creatorEmail}>, at {eventDateTime}{noSuchToken}", tokens);

        Assert.Equal("Check the contract (High) in MYSITE / Leon / contract.docx, by Leon <leon@example.org>, at 2025-03-04 09:15:00Z", text);
    }
}
