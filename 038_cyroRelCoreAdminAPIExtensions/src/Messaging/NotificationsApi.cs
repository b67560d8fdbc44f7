using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;
using cyroRel.Core.API.Common;
using Microsoft.Extensions.Logging;
using RestSharp;
using System;
using System.Threading.Tasks;

namespace cyroRel.Core.AdminAPI.Extensions.Messaging;

/// <summary>
/// Represents a collection of functions to interact with the API endpoints
/// </summary>
public class NotificationsApi : Access.BaseAPI<Api.INotificationsApi>, Access.INotificationsApi
{
    /// <summary>
    /// Standard constructor
    /// </summary>
    /// <param name="log"></param>
    /// <param name="configuration"></param>
    /// <param name="accessTokenFetcher"></param>
    /// <param name="impersonationUser"></param>
    public NotificationsApi(ILogger log, Configuration configuration, IAccessTokenFetcher accessTokenFetcher = null, string impersonationUser = null) :
        base(log, configuration, new AdminAPI.Api.NotificationsApi(configuration), accessTokenFetcher, impersonationUser)
    {
    }
    /// <summary>
    /// Constructor for impersonation
    /// </summary>
    /// <param name="template">An existing NotificationsApi to copy the common tokens from</param>
    /// <param name="impersonationUser">A string of the format "user:XXXX" where xxxx is the target user</param>
    public NotificationsApi(NotificationsApi template, string impersonationUser = null) : base(template, impersonationUser)
    {
    }

    /// <summary>
    /// Gets the base path of the API client.
    /// </summary>
    /// <value>The base path</value>
    public Configuration Configuration => (Configuration)_api.Configuration;

    /// <summary>
    /// Send email(s) to a target(s) with a template, with or without attachments
    /// </summary>
    /// <exception cref="AdminAPI.Client.ApiException">Thrown when fails to make API call</exception>
    /// <param name="sendEmailRequestDTO"></param>
    /// <returns>Task of Guid</returns>
    public System.Threading.Tasks.Task<Guid> SendEmail(SendEmailRequestDTO sendEmailRequestDTO)
    {
        // Returns the Guid the service assigns to the send; the e-mail is sent on behalf of
        // ImpersonationUser when one is set.
        return WithApi(
            () => _api.SendEmailAsync(ImpersonationUser, sendEmailRequestDTO),
            nameof(SendEmail)
        );
    }
}
