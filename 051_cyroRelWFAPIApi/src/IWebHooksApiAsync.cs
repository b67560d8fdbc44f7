using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using Polly;

using cyroRel.WF.API.Client;
using cyroRel.Web.Hooks.Common.Abstractions;
using cyroRel.Web.Hooks.Common.Models;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IWebHooksApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Add or Update a subscription
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Guid</returns>
        System.Threading.Tasks.Task<Guid> AddOrUpdateSubscriptionAsync(WebHookSubscription webHookSubscription, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Add or Update a subscription
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Guid)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Guid>> AddOrUpdateSubscriptionWithHttpInfoAsync(WebHookSubscription webHookSubscription, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Cleanup old subscription events and send attempts. Typically will remove events and attempts that are several days old.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task CleanupAsync(string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Cleanup old subscription events and send attempts. Typically will remove events and attempts that are several days old.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> CleanupWithHttpInfoAsync(string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Disable a subscription. Events will no longer be sent for the subscription.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DisableSubscriptionAsync(Guid id, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Disable a subscription. Events will no longer be sent for the subscription.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> DisableSubscriptionWithHttpInfoAsync(Guid id, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets all registered webhooks
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWebHookDefinition&gt;</returns>
        System.Threading.Tasks.Task<List<IWebHookDefinition>> GetAllDefinitionsAsync(string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Gets all registered webhooks
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWebHookDefinition&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<IWebHookDefinition>>> GetAllDefinitionsWithHttpInfoAsync(string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets all events that have been fired
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        System.Threading.Tasks.Task<WebHookEvent> GetAllEventsAsync(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Gets all events that have been fired
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetAllEventsWithHttpInfoAsync(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets all send attempts for a given subscriberId
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSendAttempt&gt;</returns>
        System.Threading.Tasks.Task<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionAsync(Guid subscriberId, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Gets all send attempts for a given subscriberId
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSendAttempt&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSendAttempt>>> GetAllSendAttemptsBySubscriptionWithHttpInfoAsync(Guid subscriberId, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get all subscriptions
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSubscription&gt;</returns>
        System.Threading.Tasks.Task<List<WebHookSubscription>> GetAllSubscriptionsAsync(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Get all subscriptions
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSubscription&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSubscription>>> GetAllSubscriptionsWithHttpInfoAsync(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Details for a specific event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        System.Threading.Tasks.Task<WebHookEvent> GetEventAsync(Guid id, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Details for a specific event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetEventWithHttpInfoAsync(Guid id, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Checks the settings for a specific subscriber
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookSubscription</returns>
        System.Threading.Tasks.Task<WebHookSubscription> GetSubscriptionAsync(Guid id, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Checks the settings for a specific subscriber
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookSubscription)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookSubscription>> GetSubscriptionWithHttpInfoAsync(Guid id, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Publishes an anonymous event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task PublishAsync(string name, string apiVersion = default, object body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Publishes an anonymous event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> PublishWithHttpInfoAsync(string name, string apiVersion = default, object body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Add or Update a subscription
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Guid</returns>
        System.Threading.Tasks.Task<Guid> AddOrUpdateSubscriptionWithConfigAsync(WebHookSubscription webHookSubscription, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Add or Update a subscription
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Guid)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Guid>> AddOrUpdateSubscriptionWithHttpInfoWithConfigAsync(WebHookSubscription webHookSubscription, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Cleanup old subscription events and send attempts. Typically will remove events and attempts that are several days old.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task CleanupWithConfigAsync(string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Cleanup old subscription events and send attempts. Typically will remove events and attempts that are several days old.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> CleanupWithHttpInfoWithConfigAsync(string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Disable a subscription. Events will no longer be sent for the subscription.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task DisableSubscriptionWithConfigAsync(Guid id, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Disable a subscription. Events will no longer be sent for the subscription.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> DisableSubscriptionWithHttpInfoWithConfigAsync(Guid id, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets all registered webhooks
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWebHookDefinition&gt;</returns>
        System.Threading.Tasks.Task<List<IWebHookDefinition>> GetAllDefinitionsWithConfigAsync(string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Gets all registered webhooks
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWebHookDefinition&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<IWebHookDefinition>>> GetAllDefinitionsWithHttpInfoWithConfigAsync(string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets all events that have been fired
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        System.Threading.Tasks.Task<WebHookEvent> GetAllEventsWithConfigAsync(int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Gets all events that have been fired
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetAllEventsWithHttpInfoWithConfigAsync(int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Gets all send attempts for a given subscriberId
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSendAttempt&gt;</returns>
        System.Threading.Tasks.Task<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionWithConfigAsync(Guid subscriberId, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Gets all send attempts for a given subscriberId
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSendAttempt&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSendAttempt>>> GetAllSendAttemptsBySubscriptionWithHttpInfoWithConfigAsync(Guid subscriberId, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Get all subscriptions
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSubscription&gt;</returns>
        System.Threading.Tasks.Task<List<WebHookSubscription>> GetAllSubscriptionsWithConfigAsync(int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Get all subscriptions
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSubscription&gt;)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSubscription>>> GetAllSubscriptionsWithHttpInfoWithConfigAsync(int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Details for a specific event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        System.Threading.Tasks.Task<WebHookEvent> GetEventWithConfigAsync(Guid id, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Details for a specific event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetEventWithHttpInfoWithConfigAsync(Guid id, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Checks the settings for a specific subscriber
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookSubscription</returns>
        System.Threading.Tasks.Task<WebHookSubscription> GetSubscriptionWithConfigAsync(Guid id, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Checks the settings for a specific subscriber
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookSubscription)</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookSubscription>> GetSubscriptionWithHttpInfoWithConfigAsync(Guid id, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Publishes an anonymous event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task PublishWithConfigAsync(string name, string apiVersion = default, object body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));


        /// <summary>
        /// Publishes an anonymous event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> PublishWithHttpInfoWithConfigAsync(string name, string apiVersion = default, object body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(System.Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }
}
