using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISharesApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Creates a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="documentShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>string</returns>
        string CreateDocumentShare(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null);

        /// <summary>
        /// Creates a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="documentShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> CreateDocumentShareWithHttpInfo(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null);
        /// <summary>
        /// Creates a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="elementShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>string</returns>
        string CreateFolderShare(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null);

        /// <summary>
        /// Creates a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="elementShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> CreateFolderShareWithHttpInfo(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null);
        /// <summary>
        /// Retrieves the information of a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>DocumentShareInfoDto</returns>
        DocumentShareInfoDto GetDocumentShareInfo(int shareId, string xImpersonation = null);

        /// <summary>
        /// Retrieves the information of a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of DocumentShareInfoDto</returns>
        ApiResponse<DocumentShareInfoDto> GetDocumentShareInfoWithHttpInfo(int shareId, string xImpersonation = null);
        /// <summary>
        /// Retrieves the information of a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ElementShareInfoDto</returns>
        ElementShareInfoDto GetElementShareInfo(int shareId, string xImpersonation = null);

        /// <summary>
        /// Retrieves the information of a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of ElementShareInfoDto</returns>
        ApiResponse<ElementShareInfoDto> GetElementShareInfoWithHttpInfo(int shareId, string xImpersonation = null);
        /// <summary>
        /// Retrieves the list of document shares for the given document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;DocumentShareInfoDto&gt;</returns>
        List<DocumentShareInfoDto> ListDocumentShares(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Retrieves the list of document shares for the given document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;DocumentShareInfoDto&gt;</returns>
        ApiResponse<List<DocumentShareInfoDto>> ListDocumentSharesWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Retrieves the list of folder shares for the given folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;ElementShareInfoDto&gt;</returns>
        List<ElementShareInfoDto> ListFolderShares(string itemUri, string xImpersonation = null);

        /// <summary>
        /// Retrieves the list of folder shares for the given folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;ElementShareInfoDto&gt;</returns>
        ApiResponse<List<ElementShareInfoDto>> ListFolderSharesWithHttpInfo(string itemUri, string xImpersonation = null);
        /// <summary>
        /// Removes all shares for the given item uri
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareItemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>bool</returns>
        bool RemoveAllShares(string shareItemUri, string xImpersonation = null);

        /// <summary>
        /// Removes all shares for the given item uri
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareItemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> RemoveAllSharesWithHttpInfo(string shareItemUri, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
