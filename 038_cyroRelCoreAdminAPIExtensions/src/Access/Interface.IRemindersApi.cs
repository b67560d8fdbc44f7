/*
 * Defines asynchronous reminder queries that an optional ReminderFilter narrows, plus bulk resets
 * of custom-action state whose int results come back to the caller.
 */
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface IRemindersApi
{
    /// <summary>
    /// Gets the current associated endpoint settings specified at construction.
    /// </summary>
    /// <value>The configuration.</value>
    cyroRel.Core.AdminAPI.Client.Configuration Configuration { get; }

    System.Threading.Tasks.Task<ReminderFilterValues> AdminRemindersWithCustomActionFilterValuesAsync(ReminderFilter reminderFilter = null);

    System.Threading.Tasks.Task<int> AdminCountRemindersWithCustomActionAsync(ReminderFilter reminderFilter = null);

    System.Threading.Tasks.Task<List<ReminderResultDTO>> AdminListRemindersWithCustomActionAsync(ReminderFilter reminderFilter = null, bool? summary = default, int? pagesize = default, int? pagenum = default);

    /// <summary>
    /// Takes both the old and the new state, so the reset is expressed as a change from
    /// actionStateOld to actionStateNew for the given action id.
    /// </summary>
    System.Threading.Tasks.Task<int> ResetReminderActionStateByActionIdAsync(string actionId, CustomActionStateDTO actionStateOld, CustomActionStateDTO actionStateNew);

    System.Threading.Tasks.Task<int> ResetReminderActionStateListAsync(CustomActionStateDTO actionState, System.Collections.Generic.List<int> reminderIDs);

}
