using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IRightsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Returns the right information of the object with the specified URI.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;ItemRightDTO&gt;</returns>
        List<ItemRightDTO> GetSecurityItem(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Returns the right information of the object with the specified URI.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;ItemRightDTO&gt;</returns>
        ApiResponse<List<ItemRightDTO>> GetSecurityItemWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Updates the rights of the object with the specified URI and optionally removes children rights before adding new ones.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="itemRightDTO"></param>
        /// <param name="removeChildrenRights"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;ItemRightDTO&gt;</returns>
        List<ItemRightDTO> SetSecurityItem(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = null, string xImpersonation = null);

        /// <summary>
        /// Updates the rights of the object with the specified URI and optionally removes children rights before adding new ones.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="itemRightDTO"></param>
        /// <param name="removeChildrenRights"> (optional, default to false)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;ItemRightDTO&gt;</returns>
        ApiResponse<List<ItemRightDTO>> SetSecurityItemWithHttpInfo(string itemUri, List<ItemRightDTO> itemRightDTO, bool? removeChildrenRights = null, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
