using System.Collections.Generic;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IFeedsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Get feed
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="days"> (optional)</param>
        /// <param name="from"> (optional)</param>
        /// <param name="to"> (optional)</param>
        /// <param name="format"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;UserNote&gt;</returns>
        List<UserNote> GetFeed(int? days = null, string from = null, string to = null, string format = null, string xImpersonation = null);

        /// <summary>
        /// Get feed
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="days"> (optional)</param>
        /// <param name="from"> (optional)</param>
        /// <param name="to"> (optional)</param>
        /// <param name="format"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;UserNote&gt;</returns>
        ApiResponse<List<UserNote>> GetFeedWithHttpInfo(int? days = null, string from = null, string to = null, string format = null, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
