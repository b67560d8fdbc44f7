/*
 * Declares the client contract for reminder custom action endpoints as two mirrored interfaces,
 * one blocking and one returning tasks, which IReminderCustomActionsApi joins so that one
 * implementing class provides both. Every operation comes as a pair: the plain method yields only
 * the typed result, while its WithHttpInfo twin wraps the same type in ApiResponse for callers
 * that also need response details. The async members repeat the sync parameter lists in the same
 * order and add a trailing CancellationToken that defaults to an empty token. Every other optional
 * argument defaults to null, so leaving it out and passing null look the same to an
 * implementation.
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
    public interface IReminderCustomActionsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Count takes no filter and no paging, only the optional impersonation value, and returns
        /// a plain int; ListReminderCustomActions is the call that pages through the same kind of
        /// item.
        /// </summary>
        int CountReminderCustomActions(string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<int> CountReminderCustomActionsWithHttpInfo(string xImpersonation = null);
        /// <summary>
        /// Create requires both id and the request body ahead of the optional arguments, so unlike
        /// Count and List it cannot be called with no arguments; summary is a nullable bool, which
        /// lets null stand for not specified rather than for false.
        /// </summary>
        ReminderCustomActionResultDTO CreateReminderCustomAction(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> CreateReminderCustomActionWithHttpInfo(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Delete reports its outcome as a bool instead of returning the removed item, and takes
        /// the same string id as Get and Modify.
        /// </summary>
        bool DeleteReminderCustomAction(string id, string xImpersonation = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<bool> DeleteReminderCustomActionWithHttpInfo(string id, string xImpersonation = null);
        ReminderCustomActionResultDTO GetReminderCustomAction(string id, string xImpersonation = null, bool? summary = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> GetReminderCustomActionWithHttpInfo(string id, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Paging is set by two independent nullable ints, and either may be left null; the
        /// signature puts no range on them, so nothing at this level rejects a pagesize of 0 or a
        /// negative pagenum.
        /// </summary>
        List<ReminderCustomActionResultDTO> ListReminderCustomActions(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderCustomActionResultDTO>> ListReminderCustomActionsWithHttpInfo(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null);
        /// <summary>
        /// Modify has the same shape as Create, an id plus a full request DTO, and returns the same
        /// result type; callers passing arguments by position must keep the id first and the body
        /// second.
        /// </summary>
        ReminderCustomActionResultDTO ModifyReminderCustomAction(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO> ModifyReminderCustomActionWithHttpInfo(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null);
        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IReminderCustomActionsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// The async members match the sync ones one for one; keep each pair in step when a
        /// signature changes so callers see the same parameters whichever form they use.
        /// </summary>
        Task<int> CountReminderCustomActionsAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<int>> CountReminderCustomActionsWithHttpInfoAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// The cancellation token comes after every optional argument, so a caller who wants to
        /// pass only the token has to name it.
        /// </summary>
        Task<ReminderCustomActionResultDTO> CreateReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO>> CreateReminderCustomActionWithHttpInfoAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<bool> DeleteReminderCustomActionAsync(string id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<bool>> DeleteReminderCustomActionWithHttpInfoAsync(string id, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<ReminderCustomActionResultDTO> GetReminderCustomActionAsync(string id, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO>> GetReminderCustomActionWithHttpInfoAsync(string id, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<List<ReminderCustomActionResultDTO>> ListReminderCustomActionsAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<List<ReminderCustomActionResultDTO>>> ListReminderCustomActionsWithHttpInfoAsync(string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<ReminderCustomActionResultDTO> ModifyReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<ReminderCustomActionResultDTO>> ModifyReminderCustomActionWithHttpInfoAsync(string id, ReminderCustomActionRequestDTO reminderCustomActionRequestDTO, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IReminderCustomActionsApi : IReminderCustomActionsApiSync, IReminderCustomActionsApiAsync
    {

    }
}
