using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using cyroRel.WF.API.Client;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRawEventApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Publish event into workflow bus without processing result
        /// </summary>
       /// <param name="eventName2">The name of invoked event after the / (asterisk)</param>
       /// <param name="eventKey2">The key of invoked event after the / (asterisk)</param>

        /// <param name="eventName">The name of invoked event </param>

        /// <param name="eventKey">The key of invoked event </param>

       /// <param name="apiVersion">service version</param>
        /// <param name="body">Event payload</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void PublishEvent(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, object body = null, string impersonationUid = null);

        /// <summary>
        /// Publish event into workflow bus without processing result
        /// </summary>
       /// <param name="eventName2">The name of invoked event after the / (asterisk)</param>
       /// <param name="eventKey2">The key of invoked event after the / (asterisk)</param>

        /// <param name="eventName">The name of invoked event </param>

        /// <param name="eventKey">The key of invoked event </param>

       /// <param name="apiVersion">service version</param>
        /// <param name="body">Event payload</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> PublishEventWithHttpInfo(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, object body = null, string impersonationUid = null);

        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRawEventApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Publish event into workflow bus without processing result
        /// </summary>
        /// <param name="eventName2">The name of invoked event after the / (asterisk)</param>
        /// <param name="eventKey2">The key of invoked event after the / (asterisk)</param>
        /// <param name="eventName">The name of invoked event </param>
        /// <param name="eventKey">The key of invoked event </param>
        /// <param name="apiVersion">service version</param>
        /// <param name="body">Event payload</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task PublishEventWithConfigAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, object body = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Publish event into workflow bus without processing result
        /// </summary>
        /// <param name="eventName2">The name of invoked event after the / (asterisk)</param>
        /// <param name="eventKey2">The key of invoked event after the / (asterisk)</param>
        /// <param name="eventName">The name of invoked event </param>
        /// <param name="eventKey">The key of invoked event </param>
        /// <param name="apiVersion">service version</param>
        /// <param name="body">Event payload</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> PublishEventWithHttpInfoWithConfigAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, object body = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Publish event into workflow bus without processing result
        /// </summary>
       /// <param name="eventName2">The name of invoked event after the / (asterisk)</param>
       /// <param name="eventKey2">The key of invoked event after the / (asterisk)</param>

        /// <param name="eventName">The name of invoked event </param>

        /// <param name="eventKey">The key of invoked event </param>

       /// <param name="apiVersion">service version</param>
        /// <param name="body">Event payload</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task PublishEventAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, object body = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// Publish event into workflow bus without processing result
        /// </summary>
       /// <param name="eventName2">The name of invoked event after the / (asterisk)</param>
       /// <param name="eventKey2">The key of invoked event after the / (asterisk)</param>

        /// <param name="eventName">The name of invoked event </param>

        /// <param name="eventKey">The key of invoked event </param>

       /// <param name="apiVersion">service version</param>
        /// <param name="body">Event payload</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> PublishEventWithHttpInfoAsync(string eventName2, string eventKey2, string eventName = null, string eventKey = null, string apiVersion = null, object body = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }    
}
