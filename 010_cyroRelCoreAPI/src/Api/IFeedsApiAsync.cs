using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IFeedsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Get feed
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="days"> (optional)</param>
        /// <param name="from"> (optional)</param>
        /// <param name="to"> (optional)</param>
        /// <param name="format"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of List&lt;UserNote&gt;</returns>
        System.Threading.Tasks.Task<List<UserNote>> GetFeedAsync(int? days = null, string from = null, string to = null, string format = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get feed
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="days"> (optional)</param>
        /// <param name="from"> (optional)</param>
        /// <param name="to"> (optional)</param>
        /// <param name="format"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;UserNote&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<UserNote>>> GetFeedWithHttpInfoAsync(int? days = null, string from = null, string to = null, string format = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
