using System;
using System.Collections.Generic;
using cyroRel.WF.API.Client;
using cyroRel.Web.Hooks.Common.Abstractions;
using cyroRel.Web.Hooks.Common.Models;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IWebHooksApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Add or Update a subscription
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>Guid</returns>
        Guid AddOrUpdateSubscription(WebHookSubscription webHookSubscription, string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Add or Update a subscription
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of Guid</returns>
        ApiResponse<Guid> AddOrUpdateSubscriptionWithHttpInfo(WebHookSubscription webHookSubscription, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Cleanup old subscription events and send attempts. Typically will remove events and attempts that are several days old.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns></returns>
        void Cleanup(string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Cleanup old subscription events and send attempts. Typically will remove events and attempts that are several days old.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> CleanupWithHttpInfo(string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Disable a subscription. Events will no longer be sent for the subscription.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns></returns>
        void DisableSubscription(Guid id, string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Disable a subscription. Events will no longer be sent for the subscription.
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> DisableSubscriptionWithHttpInfo(Guid id, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Gets all registered webhooks
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;IWebHookDefinition&gt;</returns>
        List<IWebHookDefinition> GetAllDefinitions(string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Gets all registered webhooks
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;IWebHookDefinition&gt;</returns>
        ApiResponse<List<IWebHookDefinition>> GetAllDefinitionsWithHttpInfo(string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Gets all events that have been fired
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>WebHookEvent</returns>
        WebHookEvent GetAllEvents(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Gets all events that have been fired
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of WebHookEvent</returns>
        ApiResponse<WebHookEvent> GetAllEventsWithHttpInfo(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Gets all send attempts for a given subscriberId
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;WebHookSendAttempt&gt;</returns>
        List<WebHookSendAttempt> GetAllSendAttemptsBySubscription(Guid subscriberId, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Gets all send attempts for a given subscriberId
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;WebHookSendAttempt&gt;</returns>
        ApiResponse<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionWithHttpInfo(Guid subscriberId, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Get all subscriptions
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>List&lt;WebHookSubscription&gt;</returns>
        List<WebHookSubscription> GetAllSubscriptions(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Get all subscriptions
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of List&lt;WebHookSubscription&gt;</returns>
        ApiResponse<List<WebHookSubscription>> GetAllSubscriptionsWithHttpInfo(int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Details for a specific event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>WebHookEvent</returns>
        WebHookEvent GetEvent(Guid id, string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Details for a specific event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of WebHookEvent</returns>
        ApiResponse<WebHookEvent> GetEventWithHttpInfo(Guid id, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Checks the settings for a specific subscriber
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>WebHookSubscription</returns>
        WebHookSubscription GetSubscription(Guid id, string apiVersion = default, string impersonationUid = default);

        /// <summary>
        /// Checks the settings for a specific subscriber
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of WebHookSubscription</returns>
        ApiResponse<WebHookSubscription> GetSubscriptionWithHttpInfo(Guid id, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Publishes an anonymous event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns></returns>
        void Publish(string name, string apiVersion = default, object body = default, string impersonationUid = default);

        /// <summary>
        /// Publishes an anonymous event
        /// </summary>
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion"> (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid"> (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> PublishWithHttpInfo(string name, string apiVersion = default, object body = default, string impersonationUid = default);
        #endregion Synchronous Operations
    }
}
