/*
 * Declares the client contract for admin reminder queries and bulk state resets, split into a
 * blocking interface and a task-returning interface that IRemindersApi joins. The three query
 * operations all accept an optional ReminderFilter, so one filter instance can be built once and
 * handed to the filter-values, count and list calls in turn. The two reset operations both return
 * an int. Every operation also has a WithHttpInfo form that returns the same value wrapped in
 * ApiResponse, and every async form adds a trailing CancellationToken.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRemindersApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Returns a ReminderFilterValues object for the given filter; the signature allows the
        /// filter to be null.
        /// </summary>
        ReminderFilterValues AdminRemindersWithCustomActionFilterValues(string xImpersonation = null, ReminderFilter reminderFilter = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderFilterValues> AdminRemindersWithCustomActionFilterValuesWithHttpInfo(string xImpersonation = null, ReminderFilter reminderFilter = null);
        int AdminCountRemindersWithCustomAction(string xImpersonation = null, ReminderFilter reminderFilter = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<int> AdminCountRemindersWithCustomActionWithHttpInfo(string xImpersonation = null, ReminderFilter reminderFilter = null);
        /// <summary>
        /// List puts summary and the paging pair before the filter, so a positional call that wants
        /// only a filter has to pass null for the three values in between, or name the filter
        /// argument.
        /// </summary>
        List<ReminderResultDTO> AdminListRemindersWithCustomAction(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderResultDTO>> AdminListRemindersWithCustomActionWithHttpInfo(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null);
        /// <summary>
        /// Here actionId is required and comes first, and xImpersonation moves after the two state
        /// arguments instead of leading as it does in the query calls, so positional callers must
        /// follow this order; both states are nullable, so either may be left out.
        /// </summary>
        int ResetReminderActionStateByActionId(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<int> ResetReminderActionStateByActionIdWithHttpInfo(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null);
        /// <summary>
        /// The list reset takes one target state and a List&lt;int&gt; of reminder ids, both
        /// optional; the signature allows a null or empty list and places no rule on duplicate ids.
        /// </summary>
        int ResetReminderActionStateList(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<int> ResetReminderActionStateListWithHttpInfo(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null);
        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRemindersApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// The async forms keep the sync parameter order exactly, adding only the token at the end.
        /// </summary>
        Task<ReminderFilterValues> AdminRemindersWithCustomActionFilterValuesAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderFilterValues>> AdminRemindersWithCustomActionFilterValuesWithHttpInfoAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<int> AdminCountRemindersWithCustomActionAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> AdminCountRemindersWithCustomActionWithHttpInfoAsync(string xImpersonation = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<List<ReminderResultDTO>> AdminListRemindersWithCustomActionAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderResultDTO>>> AdminListRemindersWithCustomActionWithHttpInfoAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ReminderFilter reminderFilter = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// As in the sync version, xImpersonation follows the two state arguments here, so the
        /// token sits after it and the impersonation value cannot be passed second by position.
        /// </summary>
        Task<int> ResetReminderActionStateByActionIdAsync(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> ResetReminderActionStateByActionIdWithHttpInfoAsync(string actionId, CustomActionStateDTO? actionStateOld = null, CustomActionStateDTO? actionStateNew = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<int> ResetReminderActionStateListAsync(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> ResetReminderActionStateListWithHttpInfoAsync(CustomActionStateDTO? actionState = null, List<int> reminderIDs = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRemindersApi : IRemindersApiSync, IRemindersApiAsync
    {

    }
}
