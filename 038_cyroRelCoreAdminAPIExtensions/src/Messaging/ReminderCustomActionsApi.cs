using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Core.API.Common;
using Microsoft.Extensions.Logging;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Core.AdminAPI.Extensions.Messaging;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public class ReminderCustomActionsApi : Access.BaseAPI<Api.IReminderCustomActionsApi>, Access.IReminderCustomActionsApi
{
    /// <summary>
    /// Standard constructor
    /// </summary>
    /// <param name="log"></param>
    /// <param name="configuration"></param>
    /// <param name="accessTokenFetcher"></param>
    /// <param name="impersonationUser"></param>
    public ReminderCustomActionsApi(ILogger log, Configuration configuration, IAccessTokenFetcher accessTokenFetcher = null, string impersonationUser = null) :
        base(log, configuration, new AdminAPI.Api.ReminderCustomActionsApi(configuration), accessTokenFetcher, impersonationUser)
    {
    }

    /// <summary>
    /// Constructor for impersonation
    /// </summary>
    /// <param name="template">An existing ReminderCustomActionsApi to copy the common tokens from</param>
    /// <param name="impersonationUser">A string of the format "user:XXXX" where xxxx is the target user</param>
    public ReminderCustomActionsApi(ReminderCustomActionsApi template, string impersonationUser = null) : base(template, impersonationUser)
    {
    }

    /// <summary>
    /// Gets the base path of the API client.
    /// </summary>
    /// <value>The base path</value>
    public Configuration Configuration => (Configuration)_api.Configuration;

    /// <summary>
    /// Counts the number of reminder custom actions
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <returns>Task of Int32</returns>
    public System.Threading.Tasks.Task<int> CountRemindersWithCustomActionAsync()
    {
        // The public name differs from the client method it wraps, and nameof uses the public
        // name, so the label passed to WithApi matches what callers see.
        return WithApi(
            () => _api.CountReminderCustomActionsAsync(ImpersonationUser),
            nameof(CountRemindersWithCustomActionAsync)
        );
    }
    /// <summary>
    /// Lists all the reminder custom actions
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="summary">Defines if the dates and url values are reported to this reminderEvent call default: false</param>
    /// <param name="pagesize">The page size for paged output (-1: Get ALL records, 0: Get NONE (Probably only want and total count), &gt;0: Get that many in the page size) (optional)</param>
    /// <param name="pagenum">The page number in alphabetical order (e.g., 0 is A ... 25 is Z) (optional)</param>
    /// <returns>Task of List&lt;ReminderCustomActionResultDTO&gt;</returns>
    public System.Threading.Tasks.Task<List<ReminderCustomActionResultDTO>> ListReminderCustomActionsAsync(bool? summary = null, int? pagesize = null, int? pagenum = null)
    {
        // Nulls are forwarded as they are, leaving the defaults to the service; per the docs a
        // pagesize of -1 returns every record and 0 returns none.
        return WithApi(
            () => _api.ListReminderCustomActionsAsync(ImpersonationUser, summary, pagesize, pagenum),
            nameof(ListReminderCustomActionsAsync)
        );
    }

    /// <summary>
    /// Creates a new reminder custom action with a specified id.
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="id">Example: CustomActionId001, CustomActionId002</param>
    /// <param name="request">The values that are affected.</param>
    /// <param name="summary">Defines if the dates and url values are reported to this reminderEvent call default: false</param>
    /// <returns>Task of ReminderCustomActionResultDTO</returns>
    public System.Threading.Tasks.Task<ReminderCustomActionResultDTO> CreateReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO request, bool? summary = null)
    {
        // Creation takes its id from the caller, not the service; the impersonated user comes
        // after the request body.
        return WithApi(
            () => _api.CreateReminderCustomActionAsync(id, request, ImpersonationUser, summary),
            nameof(CreateReminderCustomActionAsync)
        );
    }

    /// <summary>
    /// Removes the specified reminder custom action
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="id">Example: CustomActionId001, CustomActionId002</param>

    public System.Threading.Tasks.Task<bool> DeleteReminderCustomActionAsync(string id)
    {
        // Forwards only the id and ImpersonationUser; the bool result comes back from the service
        // unchanged.
        return WithApi(
            () => _api.DeleteReminderCustomActionAsync(id, ImpersonationUser),
            nameof(DeleteReminderCustomActionAsync)
        );
    }
    /// <summary>
    /// Modifies the specified reminder custom action with a specified id.
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="id">Example: CustomActionId001, CustomActionId002</param>
    /// <param name="request">The values that are affected.</param>
    /// <param name="summary">Defines if the dates and url values are reported to this reminderEvent call default: false</param>
    /// <returns>Task of ReminderCustomActionResultDTO</returns>
    public System.Threading.Tasks.Task<ReminderCustomActionResultDTO> ModifyReminderCustomActionAsync(string id, ReminderCustomActionRequestDTO request, bool? summary = null)
    {
        // Takes the same arguments in the same order as Create, and summary only affects what the
        // returned DTO reports.
        return WithApi(
            () => _api.ModifyReminderCustomActionAsync(id, request, ImpersonationUser, summary),
            nameof(ModifyReminderCustomActionAsync)
        );
    }

    /// <summary>
    /// Gets reminder custom action information for the specified id
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="id">Example: CustomActionId001, CustomActionId002</param>
    /// <param name="summary">Defines if the dates and url values are reported to this reminderEvent call default: false</param>
    /// <returns>Task of ReminderCustomActionResultDTO</returns>
    public System.Threading.Tasks.Task<ReminderCustomActionResultDTO> GetReminderCustomActionAsync(string id, bool? summary = null)
    {
        // The only reminder call here with an id and no request body; summary stays optional.
        return WithApi(
            () => _api.GetReminderCustomActionAsync(id, ImpersonationUser, summary),
            nameof(GetReminderCustomActionAsync)
        );
    }
}
