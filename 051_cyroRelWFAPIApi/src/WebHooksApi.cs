using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.Web.Hooks.Common.Abstractions;
using cyroRel.Web.Hooks.Common.Models;

using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;


namespace cyroRel.WF.API.Api
{
    public interface IWebHooksApi : IWebHooksApiSync, IWebHooksApiAsync
    {
        /// <summary>
        /// Gets the base path of the API client.
        /// </summary>
        /// <value>The base path</value>
        String GetBasePath();

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the IReadableConfiguration</value>
        IReadableConfiguration Configuration { get; set; }
    }

    /// <summary>
    /// In-file copies of IWebHooksApiSync (a repeat of IWebHooksApiSync.cs) and IWebHooksApiAsync
    /// (a subset of IWebHooksApiAsync.cs, which WebHooksApi and the web server use): nested here so they
    /// do not clash with the separate files; nothing uses them.
    /// </summary>
    internal static class SupersededWebHooksApiInterfaces
    {
    public interface IWebHooksApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>Guid</returns>
        Guid AddOrUpdateSubscription(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Guid</returns>
        ApiResponse<Guid> AddOrUpdateSubscriptionWithHttpInfo(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        void Cleanup(string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> CleanupWithHttpInfo(string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        void DisableSubscription(Guid id, string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> DisableSubscriptionWithHttpInfo(Guid id, string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>List&lt;IWebHookDefinition&gt;</returns>
        List<IWebHookDefinition> GetAllDefinitions(string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of List&lt;IWebHookDefinition&gt;</returns>
        ApiResponse<List<IWebHookDefinition>> GetAllDefinitionsWithHttpInfo(string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>WebHookEvent</returns>
        WebHookEvent GetAllEvents(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of WebHookEvent</returns>
        ApiResponse<WebHookEvent> GetAllEventsWithHttpInfo(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>List&lt;WebHookSendAttempt&gt;</returns>
        List<WebHookSendAttempt> GetAllSendAttemptsBySubscription(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of List&lt;WebHookSendAttempt&gt;</returns>
        ApiResponse<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionWithHttpInfo(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>List&lt;WebHookSubscription&gt;</returns>
        List<WebHookSubscription> GetAllSubscriptions(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of List&lt;WebHookSubscription&gt;</returns>
        ApiResponse<List<WebHookSubscription>> GetAllSubscriptionsWithHttpInfo(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>WebHookEvent</returns>
        WebHookEvent GetEvent(Guid id, string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of WebHookEvent</returns>
        ApiResponse<WebHookEvent> GetEventWithHttpInfo(Guid id, string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>WebHookSubscription</returns>
        WebHookSubscription GetSubscription(Guid id, string? apiVersion = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of WebHookSubscription</returns>
        ApiResponse<WebHookSubscription> GetSubscriptionWithHttpInfo(Guid id, string? apiVersion = default, string? impersonationUid = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        void Publish(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> PublishWithHttpInfo(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default);
        #endregion Synchronous Operations
    }

    public interface IWebHooksApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Guid</returns>
        System.Threading.Tasks.Task<Guid> AddOrUpdateSubscriptionAsync(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Guid)</returns>
        System.Threading.Tasks.Task<ApiResponse<Guid>> AddOrUpdateSubscriptionWithHttpInfoAsync(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task CleanupAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> CleanupWithHttpInfoAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task DisableSubscriptionAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> DisableSubscriptionWithHttpInfoAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWebHookDefinition&gt;</returns>
        System.Threading.Tasks.Task<List<IWebHookDefinition>> GetAllDefinitionsAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWebHookDefinition&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<IWebHookDefinition>>> GetAllDefinitionsWithHttpInfoAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        System.Threading.Tasks.Task<WebHookEvent> GetAllEventsAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        System.Threading.Tasks.Task<ApiResponse<WebHookEvent>> GetAllEventsWithHttpInfoAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSendAttempt&gt;</returns>
        System.Threading.Tasks.Task<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionAsync(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSendAttempt&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<WebHookSendAttempt>>> GetAllSendAttemptsBySubscriptionWithHttpInfoAsync(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSubscription&gt;</returns>
        System.Threading.Tasks.Task<List<WebHookSubscription>> GetAllSubscriptionsAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSubscription&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<WebHookSubscription>>> GetAllSubscriptionsWithHttpInfoAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        System.Threading.Tasks.Task<WebHookEvent> GetEventAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        System.Threading.Tasks.Task<ApiResponse<WebHookEvent>> GetEventWithHttpInfoAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookSubscription</returns>
        System.Threading.Tasks.Task<WebHookSubscription> GetSubscriptionAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookSubscription)</returns>
        System.Threading.Tasks.Task<ApiResponse<WebHookSubscription>> GetSubscriptionWithHttpInfoAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        System.Threading.Tasks.Task PublishAsync(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> PublishWithHttpInfoAsync(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        #endregion Asynchronous Operations
    }

    }

    public class WebHooksApi : IWebHooksApi
    {
        /// <summary>
        /// Starts as a factory that always returns null, so no response ever becomes an exception.
        /// Every constructor replaces it with the default factory. It stays in effect only if a
        /// caller later sets ExceptionFactory back to a delegate that returns null.
        /// </summary>
        private cyroRel.WF.API.Client.ExceptionFactory _exceptionFactory = (name, response) => null;

        /// <summary>
        /// Initializes a new instance of the <see cref="WebHooksApi"/> class
        /// using Configuration object
        /// </summary>
        public WebHooksApi() : this((string?)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebHooksApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="basePath"></param>
        public WebHooksApi(String? basePath)
        {
            // Builds the configuration from the global instance plus one that only sets BasePath,
            // so the global settings (API keys and the rest) apply to this instance. A null
            // basePath comes from the parameterless constructor, and the merge then decides which
            // base path wins.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                new cyroRel.WF.API.Client.Configuration { BasePath = basePath }
            );
            // The synchronous and asynchronous clients are two separate ApiClient instances built
            // from the same merged base path. Changing BasePath on Configuration later does not
            // rebuild either client.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // This client is separate from Client above. Replacing one of the two properties
            // leaves the other pointing at the original base path.
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // Without this line the field initializer stays in effect and error responses are
            // returned as ordinary ApiResponse values instead of being thrown.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebHooksApi"/> class
        /// using Configuration object
        /// </summary>
        /// <param name="configuration">An instance of Configuration</param>
        public WebHooksApi(cyroRel.WF.API.Client.Configuration configuration)
        {
            // Rejects null before the merge so the failure names the argument instead of surfacing
            // inside MergeConfigurations.
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The caller's configuration is merged over the global instance rather than used
            // directly. Later changes to the passed object therefore do not reach this instance.
            this.Configuration = cyroRel.WF.API.Client.Configuration.MergeConfigurations(
                cyroRel.WF.API.Client.GlobalConfiguration.Instance,
                configuration
            );
            // Both clients take the base path of the merged result, not the raw argument, so a
            // base path set only globally still applies.
            this.Client = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            this.AsynchronousClient = new cyroRel.WF.API.Client.ApiClient(this.Configuration.BasePath);
            // As in the other constructors, this installs the default factory so error responses
            // throw.
            ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WebHooksApi"/> class
        /// using a Configuration object and client instance.
        /// </summary>
        /// <param name="client">The client interface for synchronous API access.</param>
        /// <param name="asyncClient">The client interface for asynchronous API access.</param>
        /// <param name="configuration">The configuration object.</param>
        public WebHooksApi(cyroRel.WF.API.Client.ISynchronousClient client, cyroRel.WF.API.Client.IAsynchronousClient asyncClient, cyroRel.WF.API.Client.IReadableConfiguration configuration)
        {
            // All three arguments are required. Unlike the other constructors, this one does no
            // merge with GlobalConfiguration, so the configuration is used exactly as passed.
            if (client == null) throw new ArgumentNullException("client");
            if (asyncClient == null) throw new ArgumentNullException("asyncClient");
            if (configuration == null) throw new ArgumentNullException("configuration");

            // The injected clients are stored as given. Their base path is whatever they were
            // built with, independent of configuration.BasePath.
            this.Client = client;
            this.AsynchronousClient = asyncClient;
            // An IReadableConfiguration that is not the concrete Configuration type is accepted
            // here. The WithConfig methods then cannot clone it, and any per-request callback is
            // ignored.
            this.Configuration = configuration;
            // Matches the other constructors, so injected clients still get error responses turned
            // into exceptions.
            this.ExceptionFactory = cyroRel.WF.API.Client.Configuration.DefaultExceptionFactory;
        }

        /// <summary>
        /// Every async request method goes through this client. It is a settable property, so it
        /// can be replaced after construction, for example with a test double.
        /// </summary>
        public cyroRel.WF.API.Client.IAsynchronousClient AsynchronousClient { get; set; }

        /// <summary>
        /// Every synchronous request method goes through this client. Replacing it does not affect
        /// AsynchronousClient.
        /// </summary>
        public cyroRel.WF.API.Client.ISynchronousClient Client { get; set; }

        /// <summary>
        /// Reads BasePath from Configuration at call time. After Configuration is replaced, it can
        /// differ from the base path the clients were built with.
        /// </summary>
        public String GetBasePath()
        {
            return this.Configuration.BasePath;
        }

        /// <summary>
        /// Gets or sets the configuration object
        /// </summary>
        /// <value>An instance of the IReadableConfiguration</value>
        public IReadableConfiguration Configuration { get; set; }

        /// <summary>
        /// Provides a factory method hook for the creation of exceptions.
        /// </summary>
        public cyroRel.WF.API.Client.ExceptionFactory ExceptionFactory
        {
            // The multicast check runs on every read, and each request method reads this property
            // only after the HTTP call has returned.
            get
            {
                // A combined delegate is accepted by the setter and only rejected here. Because of
                // that, a request method that reads it throws InvalidOperationException after its
                // request has already been sent. A single delegate, or null, passes.
                if (_exceptionFactory != null && _exceptionFactory.GetInvocationList().Length > 1)
                {
                    // Only the first return value of a multicast delegate would be observable, so
                    // combined factories are refused rather than letting the other handlers'
                    // results be dropped.
                    throw new InvalidOperationException("Multicast delegate for ExceptionFactory is unsupported.");
                }
                // Null is a valid result. The request methods test for it and then return the
                // response without any error mapping.
                return _exceptionFactory;
            }
            // Any value is stored, including null and combined delegates. Validation happens only
            // in the getter.
            set { _exceptionFactory = value; }
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>Guid</returns>
        public Guid AddOrUpdateSubscription(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default)
        {
            // Delegates to the WithHttpInfo variant so the null check, headers and error mapping
            // live in one place. Only Data is kept, and status code and headers are discarded.
            ApiResponse<Guid> localVarResponse = AddOrUpdateSubscriptionWithHttpInfo(webHookSubscription, apiVersion, impersonationUid);
            // If the factory returns no exception for an error response, this is whatever Data the
            // client put in that response. For a Guid that may be Guid.Empty.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Guid</returns>
        public cyroRel.WF.API.Client.ApiResponse<Guid> AddOrUpdateSubscriptionWithHttpInfo(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default)
        {
            // verify the required parameter 'webHookSubscription' is set
            if (webHookSubscription == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'webHookSubscription' when calling WebHooksApi->AddOrUpdateSubscription");

            // A fresh RequestOptions is built for each call, so headers and parameters never carry
            // over between requests.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Candidate request media types, in order. SelectHeaderContentType picks one of them
            // for the Content-Type header.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // Candidate response media types, in order, passed to SelectHeaderAccept for the
            // Accept header.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // When the selector returns null, no Content-Type header is added at all, rather than
            // an empty one.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // Same pattern as Content-Type. A null result means the request carries no Accept
            // header.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // IsNullOrEmpty means an empty string is treated the same as null, and the request is
            // sent as the caller's own principal.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set on the principal reference, so the header carries nothing but
                // that identifier.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // The header value is the reference serialized to JSON with JsonConvert, not the
                // bare UID string. The server therefore receives a JSON object in this header.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Only null is filtered. An empty apiVersion is still sent as an api-version query
            // parameter with an empty value, unlike impersonationUid.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // make sure the body argument to option
            localVarRequestOptions.Data = webHookSubscription;



            // The key is looked up by the header name "X-APIKEY". A null or empty result,
            // including any prefix, means no key header is sent. The value is fetched a second
            // time when the header is added.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // Uses the prefixed value, so any prefix configured for this key becomes part of
                // the header text.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Guid>("/WebHooks/subscriptions", localVarRequestOptions, this.Configuration);

            // The response is inspected only after the call completes. Status handling is left
            // entirely to the factory, and nothing here checks the status code itself.
            if (ExceptionFactory != null)
            {
                // The operation name passed in lets a custom factory tell operations apart. It is
                // the same name in the sync and async variants.
                Exception _exception = ExceptionFactory("AddOrUpdateSubscription", localVarResponse);
                // A null result means success as far as this method is concerned, and the raw
                // response is returned even for error statuses.
                if (_exception != null) throw _exception;
            }

            // Returns the full response, so callers of this variant can read status and headers
            // that AddOrUpdateSubscription discards.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Guid</returns>
        public async System.Threading.Tasks.Task<Guid> AddOrUpdateSubscriptionAsync(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Passing configuration: null means the shared Configuration is used as is, without
            // cloning. The named argument keeps impersonationUid and cancellationToken in their
            // positions.
            return await AddOrUpdateSubscriptionWithConfigAsync(webHookSubscription, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Guid</returns>
        public async System.Threading.Tasks.Task<Guid> AddOrUpdateSubscriptionWithConfigAsync(WebHookSubscription webHookSubscription, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Goes through the WithHttpInfo variant so the null check, headers and error mapping
            // stay in one place. Only Data is returned.
            ApiResponse<Guid> localVarResponse = await AddOrUpdateSubscriptionWithHttpInfoWithConfigAsync(webHookSubscription, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Guid)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Guid>> AddOrUpdateSubscriptionWithHttpInfoAsync(WebHookSubscription webHookSubscription, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path as the WithConfig variant, with no per-request configuration callback.
            return await AddOrUpdateSubscriptionWithHttpInfoWithConfigAsync(webHookSubscription, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="webHookSubscription"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Guid)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Guid>> AddOrUpdateSubscriptionWithHttpInfoWithConfigAsync(WebHookSubscription webHookSubscription, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'webHookSubscription' is set
            if (webHookSubscription == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'webHookSubscription' when calling WebHooksApi->AddOrUpdateSubscription");

            // The "as" cast yields null when Configuration is an IReadableConfiguration of another
            // type. The clone-and-modify step below is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // Both conditions are required: no callback means no copy is made, and a non-concrete
            // configuration cannot be cloned.
            if (configuration != null && localVarConfiguration != null)
            {
                // Clones before the callback runs, so per-request changes never leak into the
                // shared Configuration used by other calls and threads.
                localVarConfiguration = localVarConfiguration.Clone();
                // The callback mutates only the clone. Everything after this point, including the
                // API key lookup and the client call, sees the modified copy.
                configuration(localVarConfiguration);
            }

            // Built fresh per call, and nothing is shared between concurrent async calls.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Same candidate request media types as the synchronous variant.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // Same candidate response media types as the synchronous variant.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection leaves Content-Type unset.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection leaves Accept unset.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null impersonationUid both mean no impersonation header.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is populated on the reference.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // The header value is JSON text produced by JsonConvert.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Only null is skipped, so an empty string still produces an api-version parameter.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // make sure the body argument to option
            localVarRequestOptions.Data = webHookSubscription;


            // Reads the key from the possibly cloned per-request configuration. A callback can
            // therefore set or replace the key for this request only.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed key value is what gets sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Guid>("/WebHooks/subscriptions", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Checked after the await. Cancellation or transport failures surface from PostAsync
            // before this point and are not passed through the factory.
            if (ExceptionFactory != null)
            {
                // Same operation name as the synchronous path, so one factory handles both.
                Exception _exception = ExceptionFactory("AddOrUpdateSubscription", localVarResponse);
                // A null result from the factory means the response is returned unchanged, even on
                // error statuses.
                if (_exception != null) throw _exception;
            }

            // The full response is returned to callers of the HttpInfo variants.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        public void Cleanup(string? apiVersion = default, string? impersonationUid = default)
        {
            // The response is discarded. Errors reach the caller only as exceptions from the
            // factory.
            CleanupWithHttpInfo(apiVersion, impersonationUid);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> CleanupWithHttpInfo(string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Cleanup sends no body, so there are no request media types to choose from.
            String[] _contentTypes = new String[] {
            };
            // No response media types are listed, so the result of SelectHeaderAccept decides
            // whether an Accept header is sent at all.
            String[] _accepts = new String[] {
            };

            // With an empty list, a null selection means no Content-Type header.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // With an empty list, a null selection means no Accept header.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean acting as the caller.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set on the reference.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference, not the bare UID.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Empty apiVersion is still sent; only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The value includes any configured prefix.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<Object>("/WebHooks", localVarRequestOptions, this.Configuration);

            // Read after the DELETE has been issued. A multicast factory throws here, after the
            // server has already acted.
            if (ExceptionFactory != null)
            {
                // Operation name shared with CleanupAsync.
                Exception _exception = ExceptionFactory("Cleanup", localVarResponse);
                // A null result means the response is returned as is.
                if (_exception != null) throw _exception;
            }

            // The Object payload is whatever the client produced for a response with no declared
            // body.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task CleanupAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No per-request configuration, so the shared Configuration is used.
            await CleanupWithConfigAsync(apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task CleanupWithConfigAsync(string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The response is awaited and discarded. Failures reach the caller only as exceptions.
            await CleanupWithHttpInfoWithConfigAsync(apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> CleanupWithHttpInfoAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path as CleanupWithConfigAsync, without a callback.
            return await CleanupWithHttpInfoWithConfigAsync(apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> CleanupWithHttpInfoWithConfigAsync(string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null when Configuration is not the concrete type, in which case the callback below
            // is never applied.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A copy is made only when there is a callback to apply.
            if (configuration != null && localVarConfiguration != null)
            {
                // Per-request changes stay on the clone.
                localVarConfiguration = localVarConfiguration.Clone();
                // The callback mutates only the clone used by this request.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body, so no request media types.
            String[] _contentTypes = new String[] {
            };
            // No response media types are listed.
            String[] _accepts = new String[] {
            };

            // A null selection leaves Content-Type unset.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection leaves Accept unset.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null impersonationUid are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is populated.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // Sent as JSON text.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Only null is skipped.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when a callback was given.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/WebHooks", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await completes.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("Cleanup", localVarResponse);
                // A null result returns the response unchanged.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        public void DisableSubscription(Guid id, string? apiVersion = default, string? impersonationUid = default)
        {
            // The response is discarded, and errors surface only through the factory.
            DisableSubscriptionWithHttpInfo(id, apiVersion, impersonationUid);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> DisableSubscriptionWithHttpInfo(Guid id, string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // DELETE without a body.
            String[] _contentTypes = new String[] {
            };
            // No response media types are listed.
            String[] _accepts = new String[] {
            };

            // A null selection means no Content-Type header.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept header.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The Guid is converted to text and substituted for {id} in the path. Guid.Empty is
            // not rejected and is sent like any other id.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Delete<Object>("/WebHooks/subscriptions/{id}", localVarRequestOptions, this.Configuration);

            // Checked after the DELETE has been sent.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("DisableSubscription", localVarResponse);
                // A null result returns the response as is.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task DisableSubscriptionAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            await DisableSubscriptionWithConfigAsync(id, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task DisableSubscriptionWithConfigAsync(Guid id, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The response is discarded.
            await DisableSubscriptionWithHttpInfoWithConfigAsync(id, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> DisableSubscriptionWithHttpInfoAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same as the WithConfig path without a callback.
            return await DisableSubscriptionWithHttpInfoWithConfigAsync(id, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> DisableSubscriptionWithHttpInfoWithConfigAsync(Guid id, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null for non-concrete configurations, and then the callback is skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when a callback exists.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps per-request edits off the shared instance.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates only the clone.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body.
            String[] _contentTypes = new String[] {
            };
            // No response media types are listed.
            String[] _accepts = new String[] {
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The Guid fills {id}, and Guid.Empty passes through unchecked.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.DeleteAsync<Object>("/WebHooks/subscriptions/{id}", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("DisableSubscription", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>List&lt;IWebHookDefinition&gt;</returns>
        public List<IWebHookDefinition> GetAllDefinitions(string? apiVersion = default, string? impersonationUid = default)
        {
            // Only Data is kept from the response.
            ApiResponse<List<IWebHookDefinition>> localVarResponse = GetAllDefinitionsWithHttpInfo(apiVersion, impersonationUid);
            // If an error is not mapped to an exception, this is whatever Data the client left in
            // the response.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of List&lt;IWebHookDefinition&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<List<IWebHookDefinition>> GetAllDefinitionsWithHttpInfo(string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // A GET with no body, so there are no request media types.
            String[] _contentTypes = new String[] {
            };
            // The response is expected as text or JSON. The client deserializes it into a list of
            // IWebHookDefinition, an interface type.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<IWebHookDefinition>>("/WebHooks/definitions", localVarRequestOptions, this.Configuration);

            // Checked after the GET returns.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("GetAllDefinitions", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWebHookDefinition&gt;</returns>
        public async System.Threading.Tasks.Task<List<IWebHookDefinition>> GetAllDefinitionsAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            return await GetAllDefinitionsWithConfigAsync(apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;IWebHookDefinition&gt;</returns>
        public async System.Threading.Tasks.Task<List<IWebHookDefinition>> GetAllDefinitionsWithConfigAsync(string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only Data is returned.
            ApiResponse<List<IWebHookDefinition>> localVarResponse = await GetAllDefinitionsWithHttpInfoWithConfigAsync(apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWebHookDefinition&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<IWebHookDefinition>>> GetAllDefinitionsWithHttpInfoAsync(string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path without a callback.
            return await GetAllDefinitionsWithHttpInfoWithConfigAsync(apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;IWebHookDefinition&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<IWebHookDefinition>>> GetAllDefinitionsWithHttpInfoWithConfigAsync(string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null for non-concrete configurations, and the callback is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when there is a callback.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps edits local to this request.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates the clone only.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body.
            String[] _contentTypes = new String[] {
            };
            // Same response media types as the sync variant.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<IWebHookDefinition>>("/WebHooks/definitions", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("GetAllDefinitions", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>WebHookEvent</returns>
        public WebHookEvent GetAllEvents(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default)
        {
            // Forwards paging unchanged. The result type is a single WebHookEvent, not a list.
            ApiResponse<WebHookEvent> localVarResponse = GetAllEventsWithHttpInfo(skip, take, apiVersion, impersonationUid);
            // Only Data is kept.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of WebHookEvent</returns>
        public cyroRel.WF.API.Client.ApiResponse<WebHookEvent> GetAllEventsWithHttpInfo(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // GET with no body.
            String[] _contentTypes = new String[] {
            };
            // The response is expected as text or JSON.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Only null is omitted. Zero or negative values are still sent, so skip=0 is sent
            // explicitly rather than left to the server default.
            if (skip != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // Same rule as skip: take=0 is sent, and a null take leaves the page size to the
            // server.
            if (take != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<WebHookEvent>("/WebHooks/events", localVarRequestOptions, this.Configuration);

            // Checked after the GET returns.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("GetAllEvents", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        public async System.Threading.Tasks.Task<WebHookEvent> GetAllEventsAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            return await GetAllEventsWithConfigAsync(skip, take, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        public async System.Threading.Tasks.Task<WebHookEvent> GetAllEventsWithConfigAsync(int? skip = default, int? take = default, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only Data is returned.
            ApiResponse<WebHookEvent> localVarResponse = await GetAllEventsWithHttpInfoWithConfigAsync(skip, take, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetAllEventsWithHttpInfoAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path without a callback.
            return await GetAllEventsWithHttpInfoWithConfigAsync(skip, take, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetAllEventsWithHttpInfoWithConfigAsync(int? skip = default, int? take = default, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null for non-concrete configurations, and the callback is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when there is a callback.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps edits local to this request.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates the clone only.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body.
            String[] _contentTypes = new String[] {
            };
            // Same response media types as the sync variant.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Zero is sent; only null is omitted.
            if (skip != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // Zero is sent; only null is omitted.
            if (take != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<WebHookEvent>("/WebHooks/events", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("GetAllEvents", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>List&lt;WebHookSendAttempt&gt;</returns>
        public List<WebHookSendAttempt> GetAllSendAttemptsBySubscription(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default)
        {
            // subscriberId is required by the signature, while paging stays optional.
            ApiResponse<List<WebHookSendAttempt>> localVarResponse = GetAllSendAttemptsBySubscriptionWithHttpInfo(subscriberId, skip, take, apiVersion, impersonationUid);
            // Only Data is kept.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of List&lt;WebHookSendAttempt&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionWithHttpInfo(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // GET with no body.
            String[] _contentTypes = new String[] {
            };
            // The response is expected as text or JSON.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The subscriber goes in the query string, not the path, and is always added.
            // Guid.Empty is sent unchecked.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "subscriberId", subscriberId));
            // Zero is sent; only null is omitted.
            if (skip != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // Zero is sent; only null is omitted.
            if (take != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<WebHookSendAttempt>>("/WebHooks/attempts", localVarRequestOptions, this.Configuration);

            // Checked after the GET returns.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("GetAllSendAttemptsBySubscription", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSendAttempt&gt;</returns>
        public async System.Threading.Tasks.Task<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionAsync(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            return await GetAllSendAttemptsBySubscriptionWithConfigAsync(subscriberId, skip, take, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSendAttempt&gt;</returns>
        public async System.Threading.Tasks.Task<List<WebHookSendAttempt>> GetAllSendAttemptsBySubscriptionWithConfigAsync(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only Data is returned.
            ApiResponse<List<WebHookSendAttempt>> localVarResponse = await GetAllSendAttemptsBySubscriptionWithHttpInfoWithConfigAsync(subscriberId, skip, take, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSendAttempt&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSendAttempt>>> GetAllSendAttemptsBySubscriptionWithHttpInfoAsync(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path without a callback.
            return await GetAllSendAttemptsBySubscriptionWithHttpInfoWithConfigAsync(subscriberId, skip, take, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="subscriberId"></param>
        /// <param name="skip">The number of records to skip that occur before listing returned attempts. (optional)</param>
        /// <param name="take">The number of attempt records to return, starting after the skipped records. (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSendAttempt&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSendAttempt>>> GetAllSendAttemptsBySubscriptionWithHttpInfoWithConfigAsync(Guid subscriberId, int? skip = default, int? take = default, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null for non-concrete configurations, and the callback is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when there is a callback.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps edits local to this request.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates the clone only.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body.
            String[] _contentTypes = new String[] {
            };
            // Same response media types as the sync variant.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Always added, so Guid.Empty is sent unchecked.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "subscriberId", subscriberId));
            // Zero is sent; only null is omitted.
            if (skip != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // Zero is sent; only null is omitted.
            if (take != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<WebHookSendAttempt>>("/WebHooks/attempts", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("GetAllSendAttemptsBySubscription", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>List&lt;WebHookSubscription&gt;</returns>
        public List<WebHookSubscription> GetAllSubscriptions(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default)
        {
            // Forwards paging unchanged.
            ApiResponse<List<WebHookSubscription>> localVarResponse = GetAllSubscriptionsWithHttpInfo(skip, take, apiVersion, impersonationUid);
            // Only Data is kept.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of List&lt;WebHookSubscription&gt;</returns>
        public cyroRel.WF.API.Client.ApiResponse<List<WebHookSubscription>> GetAllSubscriptionsWithHttpInfo(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // GET with no body.
            String[] _contentTypes = new String[] {
            };
            // The response is expected as text or JSON.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Zero is sent; only null is omitted.
            if (skip != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // Zero is sent; only null is omitted.
            if (take != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<List<WebHookSubscription>>("/WebHooks/subscriptions", localVarRequestOptions, this.Configuration);

            // Checked after the GET returns. It uses the same path as AddOrUpdateSubscription, but
            // with GET instead of POST.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("GetAllSubscriptions", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSubscription&gt;</returns>
        public async System.Threading.Tasks.Task<List<WebHookSubscription>> GetAllSubscriptionsAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            return await GetAllSubscriptionsWithConfigAsync(skip, take, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;WebHookSubscription&gt;</returns>
        public async System.Threading.Tasks.Task<List<WebHookSubscription>> GetAllSubscriptionsWithConfigAsync(int? skip = default, int? take = default, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only Data is returned.
            ApiResponse<List<WebHookSubscription>> localVarResponse = await GetAllSubscriptionsWithHttpInfoWithConfigAsync(skip, take, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSubscription&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSubscription>>> GetAllSubscriptionsWithHttpInfoAsync(int? skip = default, int? take = default, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path without a callback.
            return await GetAllSubscriptionsWithHttpInfoWithConfigAsync(skip, take, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="skip"> (optional)</param>
        /// <param name="take"> (optional)</param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;WebHookSubscription&gt;)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WebHookSubscription>>> GetAllSubscriptionsWithHttpInfoWithConfigAsync(int? skip = default, int? take = default, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null for non-concrete configurations, and the callback is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when there is a callback.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps edits local to this request.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates the clone only.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body.
            String[] _contentTypes = new String[] {
            };
            // Same response media types as the sync variant.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // Zero is sent; only null is omitted.
            if (skip != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "skip", skip));
            // Zero is sent; only null is omitted.
            if (take != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "take", take));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<List<WebHookSubscription>>("/WebHooks/subscriptions", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("GetAllSubscriptions", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>WebHookEvent</returns>
        public WebHookEvent GetEvent(Guid id, string? apiVersion = default, string? impersonationUid = default)
        {
            // Only Data is kept from the response.
            ApiResponse<WebHookEvent> localVarResponse = GetEventWithHttpInfo(id, apiVersion, impersonationUid);
            // If an error is not mapped to an exception, this is whatever Data the client left in
            // the response.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of WebHookEvent</returns>
        public cyroRel.WF.API.Client.ApiResponse<WebHookEvent> GetEventWithHttpInfo(Guid id, string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // GET with no body.
            String[] _contentTypes = new String[] {
            };
            // The response is expected as text or JSON.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The Guid fills {id} in the events path, and Guid.Empty is sent unchecked.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<WebHookEvent>("/WebHooks/events/{id}", localVarRequestOptions, this.Configuration);

            // Checked after the GET returns.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("GetEvent", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        public async System.Threading.Tasks.Task<WebHookEvent> GetEventAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            return await GetEventWithConfigAsync(id, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookEvent</returns>
        public async System.Threading.Tasks.Task<WebHookEvent> GetEventWithConfigAsync(Guid id, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only Data is returned.
            ApiResponse<WebHookEvent> localVarResponse = await GetEventWithHttpInfoWithConfigAsync(id, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetEventWithHttpInfoAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path without a callback.
            return await GetEventWithHttpInfoWithConfigAsync(id, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookEvent)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookEvent>> GetEventWithHttpInfoWithConfigAsync(Guid id, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null for non-concrete configurations, and the callback is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when there is a callback.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps edits local to this request.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates the clone only.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body.
            String[] _contentTypes = new String[] {
            };
            // Same response media types as the sync variant.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The Guid fills {id}, and Guid.Empty is sent unchecked.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<WebHookEvent>("/WebHooks/events/{id}", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("GetEvent", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>WebHookSubscription</returns>
        public WebHookSubscription GetSubscription(Guid id, string? apiVersion = default, string? impersonationUid = default)
        {
            // Only Data is kept from the response.
            ApiResponse<WebHookSubscription> localVarResponse = GetSubscriptionWithHttpInfo(id, apiVersion, impersonationUid);
            // If an error is not mapped to an exception, this is whatever Data the client left in
            // the response.
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of WebHookSubscription</returns>
        public cyroRel.WF.API.Client.ApiResponse<WebHookSubscription> GetSubscriptionWithHttpInfo(Guid id, string? apiVersion = default, string? impersonationUid = default)
        {
            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // GET with no body.
            String[] _contentTypes = new String[] {
            };
            // The response is expected as text or JSON.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The Guid fills {id} in the subscriptions path, and Guid.Empty is sent unchecked.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Get<WebHookSubscription>("/WebHooks/subscriptions/{id}", localVarRequestOptions, this.Configuration);

            // Checked after the GET returns.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("GetSubscription", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookSubscription</returns>
        public async System.Threading.Tasks.Task<WebHookSubscription> GetSubscriptionAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            return await GetSubscriptionWithConfigAsync(id, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of WebHookSubscription</returns>
        public async System.Threading.Tasks.Task<WebHookSubscription> GetSubscriptionWithConfigAsync(Guid id, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Only Data is returned.
            ApiResponse<WebHookSubscription> localVarResponse = await GetSubscriptionWithHttpInfoWithConfigAsync(id, apiVersion, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
            return localVarResponse.Data;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookSubscription)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookSubscription>> GetSubscriptionWithHttpInfoAsync(Guid id, string? apiVersion = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path without a callback.
            return await GetSubscriptionWithHttpInfoWithConfigAsync(id, apiVersion, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (WebHookSubscription)</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<WebHookSubscription>> GetSubscriptionWithHttpInfoWithConfigAsync(Guid id, string? apiVersion = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Null for non-concrete configurations, and the callback is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when there is a callback.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps edits local to this request.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates the clone only.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // No request body.
            String[] _contentTypes = new String[] {
            };
            // Same response media types as the sync variant.
            String[] _accepts = new String[] {
                "text/plain",
                "application/json",
                "text/json"
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The Guid fills {id}, and Guid.Empty is sent unchecked.
            localVarRequestOptions.PathParameters.Add("id", cyroRel.WF.API.Client.ClientUtils.ParameterToString(id)); // path parameter
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));


            // The key comes from the per-request copy when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.GetAsync<WebHookSubscription>("/WebHooks/subscriptions/{id}", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("GetSubscription", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        public void Publish(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default)
        {
            // The response is discarded. Errors surface only through the factory.
            PublishWithHttpInfo(name, apiVersion, body, impersonationUid);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        public cyroRel.WF.API.Client.ApiResponse<Object> PublishWithHttpInfo(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default)
        {
            // verify the required parameter 'name' is set
            if (name == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'name' when calling WebHooksApi->Publish");

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // The event payload may be sent as JSON, so JSON media types are offered for
            // Content-Type.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // No response media types are listed, so the result of SelectHeaderAccept decides
            // whether an Accept header is sent.
            String[] _accepts = new String[] {
            };

            // A null selection means no Content-Type header.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // With an empty list, a null selection means no Accept header.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null both mean no impersonation.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The event name travels in the query string. The check above rejects only null, so an
            // empty name is still sent as name= with no value.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "name", name));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // make sure the body argument to option
            localVarRequestOptions.Data = body;


            // The body was assigned just above and may be null, in which case it is handed to the
            // client as null. Absent or empty key means no key header.
            if (!string.IsNullOrEmpty(this.Configuration.GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", this.Configuration.GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = this.Client.Post<Object>("/WebHooks/publish", localVarRequestOptions, this.Configuration);

            // Checked after the POST has been sent. A multicast factory throws here, after the
            // event has already been published.
            if (ExceptionFactory != null)
            {
                // Operation name shared with the async variant.
                Exception _exception = ExceptionFactory("Publish", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task PublishAsync(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // No callback, so the shared Configuration is used.
            await PublishWithConfigAsync(name, apiVersion, body, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task</returns>
        public async System.Threading.Tasks.Task PublishWithConfigAsync(string name, string? apiVersion = default, Object? body = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // The response is discarded.
            await PublishWithHttpInfoWithConfigAsync(name, apiVersion, body, configuration, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> PublishWithHttpInfoAsync(string name, string? apiVersion = default, Object? body = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // Same path without a callback.
            return await PublishWithHttpInfoWithConfigAsync(name, apiVersion, body, configuration: null, impersonationUid, cancellationToken).ConfigureAwait(false);
        }

        /// <exception cref="cyroRel.WF.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="name"></param>
        /// <param name="apiVersion">The version of the API (optional)</param>
        /// <param name="body"> (optional)</param>
        /// <param name="configuration">A per-request configuration object. It is assumed that any merge with GlobalConfiguration has been done before calling this method.</param>
        /// <param name="impersonationUid">An impersonation principal's UID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        public async System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> PublishWithHttpInfoWithConfigAsync(string name, string? apiVersion = default, Object? body = default, Action<cyroRel.WF.API.Client.Configuration>? configuration = default, string? impersonationUid = default, System.Threading.CancellationToken cancellationToken = default)
        {
            // verify the required parameter 'name' is set
            if (name == null)
                throw new cyroRel.WF.API.Client.ApiException(400, "Missing required parameter 'name' when calling WebHooksApi->Publish");

            // Null for non-concrete configurations, and the callback is then skipped.
            var localVarConfiguration = this.Configuration as cyroRel.WF.API.Client.Configuration;

            // A clone is made only when there is a callback.
            if (configuration != null && localVarConfiguration != null)
            {
                // Keeps edits local to this request.
                localVarConfiguration = localVarConfiguration.Clone();
                // Mutates the clone only.
                configuration(localVarConfiguration);
            }

            // Fresh options per call.
            cyroRel.WF.API.Client.RequestOptions localVarRequestOptions = new cyroRel.WF.API.Client.RequestOptions();

            // Same request media types as the sync variant.
            String[] _contentTypes = new String[] {
                "application/json-patch+json",
                "application/json",
                "text/json",
                "application/*+json"
            };
            // No response media types are listed.
            String[] _accepts = new String[] {
            };

            // A null selection means no Content-Type.
            var localVarContentType = cyroRel.WF.API.Client.ClientUtils.SelectHeaderContentType(_contentTypes);
            if (localVarContentType != null)
                localVarRequestOptions.HeaderParameters.Add("Content-Type", localVarContentType);

            // A null selection means no Accept.
            var localVarAccept = cyroRel.WF.API.Client.ClientUtils.SelectHeaderAccept(_accepts);
            if (localVarAccept != null)
                localVarRequestOptions.HeaderParameters.Add("Accept", localVarAccept);

            // Empty and null are treated alike.
            if (!String.IsNullOrEmpty(impersonationUid))
            {
                // Only UID is set.
                var identity = new cyroRel.WF.Abstractions.Models.WorkflowPrincipalRef { UID = impersonationUid };
                // JSON text of the reference.
                localVarRequestOptions.HeaderParameters.Add("x-impersonation-principal", JsonConvert.SerializeObject(identity));
            }

            // The name is always added. An empty string passes the null check and is sent.
            localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "name", name));
            // Only null is omitted.
            if (apiVersion != null)
                localVarRequestOptions.QueryParameters.Add(cyroRel.WF.API.Client.ClientUtils.ParameterToMultiMap("", "api-version", apiVersion));

            // make sure the body argument to option
            localVarRequestOptions.Data = body;


            // The body, assigned just above, may be null. The key comes from the per-request copy
            // when present.
            if (!string.IsNullOrEmpty((localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY")))
            {
                // The prefixed value is sent.
                localVarRequestOptions.HeaderParameters.Add("X-APIKEY", (localVarConfiguration ?? this.Configuration).GetApiKeyWithPrefix("X-APIKEY"));
            }

            // make the HTTP request
            var localVarResponse = await this.AsynchronousClient.PostAsync<Object>("/WebHooks/publish", localVarRequestOptions, localVarConfiguration ?? this.Configuration, cancellationToken).ConfigureAwait(false);

            // Evaluated after the await, so the event has already been posted by this point.
            if (ExceptionFactory != null)
            {
                // Same name as the sync path.
                Exception _exception = ExceptionFactory("Publish", localVarResponse);
                // A null result returns the response.
                if (_exception != null) throw _exception;
            }

            // The full response is returned.
            return localVarResponse;
        }

    }
}
