using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISettingsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Returns the service URL
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceName"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>string</returns>
        string GetServiceUrl(Service serviceName, string xImpersonation = null);

        /// <summary>
        /// Returns the service URL
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="serviceName"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> GetServiceUrlWithHttpInfo(Service serviceName, string xImpersonation = null);
        /// <summary>
        /// Returns the service URLs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>InlineResponse2001</returns>
        InlineResponse2001 ListServiceUrl(string xImpersonation = null);

        /// <summary>
        /// Returns the service URLs
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of InlineResponse2001</returns>
        ApiResponse<InlineResponse2001> ListServiceUrlWithHttpInfo(string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
