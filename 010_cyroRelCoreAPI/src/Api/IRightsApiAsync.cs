using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRightsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Returns the right information of the object with the specified URI.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ItemRightDTO&gt;</returns>
        System.Threading.Tasks.Task<List<ItemRightDTO>> GetSecurityItemAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns the right information of the object with the specified URI.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ItemRightDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<ItemRightDTO>>> GetSecurityItemWithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Updates the rights of the object with the specified URI and optionally removes children rights before adding new ones.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="itemRightDTO"></param>
        /// <param name="removeChildrenRights"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ItemRightDTO&gt;</returns>
        System.Threading.Tasks.Task<List<ItemRightDTO>> SetSecurityItemAsync(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Updates the rights of the object with the specified URI and optionally removes children rights before adding new ones.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="itemRightDTO"></param>
        /// <param name="removeChildrenRights"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ItemRightDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<ItemRightDTO>>> SetSecurityItemWithHttpInfoAsync(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
