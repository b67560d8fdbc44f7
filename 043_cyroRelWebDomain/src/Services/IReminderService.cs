/*
 * Reminders on an item: list by item URI, upsert from a ReminderDTO returning an int, and delete
 * by reminder id plus item URI.
 */
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Services
{
    public interface IReminderService
    {
        Task<bool> DeleteReminder(int reminderId, string itemUri, CancellationToken cancellationToken = default);
        Task<List<ReminderDTO>> GetReminders(string itemUri, CancellationToken cancellationToken = default);
        Task<int> UpsertReminder(ReminderDTO reminderRequest, CancellationToken cancellationToken = default);
    }
}
