using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRemindersApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Creates a reminder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="reminderRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ReminderResultDTO</returns>
        ReminderResultDTO CreateReminder(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Creates a reminder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="reminderRequestDTO"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of ReminderResultDTO</returns>
        ApiResponse<ReminderResultDTO> CreateReminderWithHttpInfo(ReminderRequestDTO reminderRequestDTO, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Deletes a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteReminderById(int id, string xImpersonation = null);

        /// <summary>
        /// Deletes a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteReminderByIdWithHttpInfo(int id, string xImpersonation = null);
        /// <summary>
        /// Deletes all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool DeleteRemindersByItemUri(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Deletes all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> DeleteRemindersByItemUriWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Returns a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ReminderResultDTO</returns>
        ReminderResultDTO GetReminderById(int id, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Returns a reminder by its ID
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of ReminderResultDTO</returns>
        ApiResponse<ReminderResultDTO> GetReminderByIdWithHttpInfo(int id, string xImpersonation = null, bool? summary = null);
        /// <summary>
        /// Returns all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>List&lt;ReminderResultDTO&gt;</returns>
        List<ReminderResultDTO> GetRemindersByItemUri(string itemUri, string xImpersonation = null, bool? summary = null);

        /// <summary>
        /// Returns all reminders for a given item
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>ApiResponse of List&lt;ReminderResultDTO&gt;</returns>
        ApiResponse<List<ReminderResultDTO>> GetRemindersByItemUriWithHttpInfo(string itemUri, string xImpersonation = null, bool? summary = null);
        #endregion Synchronous Operations
    }
}
