using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRemindersApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Creates a reminder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="reminderRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ReminderResultDTO</returns>
        System.Threading.Tasks.Task<ReminderResultDTO> CreateReminderAsync(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates a reminder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="reminderRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ReminderResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<ReminderResultDTO>> CreateReminderWithHttpInfoAsync(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Deletes a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> DeleteReminderByIdAsync(int id, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> DeleteReminderByIdWithHttpInfoAsync(int id, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Deletes all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> DeleteRemindersByItemUriAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Deletes all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> DeleteRemindersByItemUriWithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Returns a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ReminderResultDTO</returns>
        System.Threading.Tasks.Task<ReminderResultDTO> GetReminderByIdAsync(int id, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ReminderResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<ReminderResultDTO>> GetReminderByIdWithHttpInfoAsync(int id, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Returns all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ReminderResultDTO&gt;</returns>
        System.Threading.Tasks.Task<List<ReminderResultDTO>> GetRemindersByItemUriAsync(string itemUri, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ReminderResultDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<ReminderResultDTO>>> GetRemindersByItemUriWithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
