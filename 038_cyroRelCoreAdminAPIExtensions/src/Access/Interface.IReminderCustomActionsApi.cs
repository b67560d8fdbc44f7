/*
 * Defines asynchronous create, read, modify, delete, count and list calls for reminder custom
 * actions, each one addressed by a string id and bound to the endpoint in Configuration.
 */
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface IReminderCustomActionsApi
{
    /// <summary>
    /// Gets the current associated endpoint settings specified at construction.
    /// </summary>
    /// <value>The configuration.</value>
    cyroRel.Core.AdminAPI.Client.Configuration Configuration { get; }

    System.Threading.Tasks.Task<int> CountRemindersWithCustomActionAsync();

    /// <summary>
    /// The paging values and the summary flag are nullable and default to null, so a bare call
    /// passes none of them.
    /// </summary>
    System.Threading.Tasks.Task<List<ReminderCustomActionResultDTO>> ListReminderCustomActionsAsync(bool? summary = default, int? pagesize = default, int? pagenum = default);

    System.Threading.Tasks.Task<ReminderCustomActionResultDTO> CreateReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO request, bool? summary = default);

    System.Threading.Tasks.Task<ReminderCustomActionResultDTO> GetReminderCustomActionAsync(string id, bool? summary = default);

    System.Threading.Tasks.Task<ReminderCustomActionResultDTO> ModifyReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO request, bool? summary = default);

    /// <summary>
    /// Deletion reports its outcome as a bool rather than returning the removed item.
    /// </summary>
    System.Threading.Tasks.Task<bool> DeleteReminderCustomActionAsync(string id);
}
