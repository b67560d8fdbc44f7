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
    public interface ISharesApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Creates a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="documentShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> CreateDocumentShareAsync(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="documentShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> CreateDocumentShareWithHttpInfoAsync(string itemUri, DocumentShareCreationDto documentShareCreationDto, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Creates a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="elementShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> CreateFolderShareAsync(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Creates a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="elementShareCreationDto"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> CreateFolderShareWithHttpInfoAsync(string itemUri, ElementShareCreationDto elementShareCreationDto, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Retrieves the information of a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DocumentShareInfoDto</returns>
        System.Threading.Tasks.Task<DocumentShareInfoDto> GetDocumentShareInfoAsync(int shareId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves the information of a document share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (DocumentShareInfoDto)</returns>
        System.Threading.Tasks.Task<ApiResponse<DocumentShareInfoDto>> GetDocumentShareInfoWithHttpInfoAsync(int shareId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Retrieves the information of a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ElementShareInfoDto</returns>
        System.Threading.Tasks.Task<ElementShareInfoDto> GetElementShareInfoAsync(int shareId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves the information of a folder share
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareId"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ElementShareInfoDto)</returns>
        System.Threading.Tasks.Task<ApiResponse<ElementShareInfoDto>> GetElementShareInfoWithHttpInfoAsync(int shareId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Retrieves the list of document shares for the given document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;DocumentShareInfoDto&gt;</returns>
        System.Threading.Tasks.Task<List<DocumentShareInfoDto>> ListDocumentSharesAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves the list of document shares for the given document
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;DocumentShareInfoDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<DocumentShareInfoDto>>> ListDocumentSharesWithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Retrieves the list of folder shares for the given folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ElementShareInfoDto&gt;</returns>
        System.Threading.Tasks.Task<List<ElementShareInfoDto>> ListFolderSharesAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Retrieves the list of folder shares for the given folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ElementShareInfoDto&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<ElementShareInfoDto>>> ListFolderSharesWithHttpInfoAsync(string itemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Removes all shares for the given item uri
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareItemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> RemoveAllSharesAsync(string shareItemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Removes all shares for the given item uri
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="shareItemUri"></param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> RemoveAllSharesWithHttpInfoAsync(string shareItemUri, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
