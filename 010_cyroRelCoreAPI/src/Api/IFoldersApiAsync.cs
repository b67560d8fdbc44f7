using System;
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
    public interface IFoldersApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Create folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="createFolderRequestDTO"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> CreateFolderAsync(string xImpersonation = null, bool? summary = null, string select = null, CreateFolderRequestDTO createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="createFolderRequestDTO"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> CreateFolderWithHttpInfoAsync(string xImpersonation = null, bool? summary = null, string select = null, CreateFolderRequestDTO createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Create folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="createFolderRequestDTO"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> CreateFolder_0Async(string xImpersonation = null, bool? summary = null, string select = null, CreateFolderRequestDTO createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="createFolderRequestDTO"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> CreateFolder_0WithHttpInfoAsync(string xImpersonation = null, bool? summary = null, string select = null, CreateFolderRequestDTO createFolderRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> DeleteFolderAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> DeleteFolderWithHttpInfoAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> DeleteFolder_0Async(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="purge"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> DeleteFolder_0WithHttpInfoAsync(string itemUri, string ifMatch = null, bool? purge = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Folder exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="name"> (optional)</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="parentItemUri"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ExistsSubFolderAsync(string itemUri = null, string name = null, bool? existsDeleted = null, string parentItemUri = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Folder exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="name"> (optional)</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="parentItemUri"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> ExistsSubFolderWithHttpInfoAsync(string itemUri = null, string name = null, bool? existsDeleted = null, string parentItemUri = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Folder exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="name"> (optional)</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="parentItemUri"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task ExistsSubFolder_0Async(string itemUri = null, string name = null, bool? existsDeleted = null, string parentItemUri = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Folder exists
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="name"> (optional)</param>
        /// <param name="existsDeleted"> (optional)</param>
        /// <param name="parentItemUri"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> ExistsSubFolder_0WithHttpInfoAsync(string itemUri = null, string name = null, bool? existsDeleted = null, string parentItemUri = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get folder children
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>Task of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        System.Threading.Tasks.Task<List<Dictionary<string, Object>>> GetFolderChildrenAsync(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get folder children
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;Dictionary&lt;string, Object&gt;&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<Dictionary<string, Object>>>> GetFolderChildrenWithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get folder children
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>Task of List&lt;Dictionary&lt;string, Object&gt;&gt;</returns>
        System.Threading.Tasks.Task<List<Dictionary<string, Object>>> GetFolderChildren_0Async(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get folder children
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <returns>Task of ApiResponse (List&lt;Dictionary&lt;string, Object&gt;&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<Dictionary<string, Object>>>> GetFolderChildren_0WithHttpInfoAsync(string itemUri, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get folder summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> GetFolderSummaryAsync(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get folder summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> GetFolderSummaryWithHttpInfoAsync(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get folder summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> GetFolderSummary_0Async(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get folder summary
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="returnDeleted"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> GetFolderSummary_0WithHttpInfoAsync(string itemUri, string ifMatch = null, bool? returnDeleted = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Index folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task IndexFolderAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Index folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> IndexFolderWithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Index folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task IndexFolder_0Async(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Index folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<object>> IndexFolder_0WithHttpInfoAsync(string itemUri, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Move folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="targetItemUri">Target folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> MoveFolderAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Move folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="targetItemUri">Target folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> MoveFolderWithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Move folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="targetItemUri">Target folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> MoveFolder_0Async(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Move folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="targetItemUri">Target folder uri.</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="operation"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> MoveFolder_0WithHttpInfoAsync(string itemUri, string targetItemUri, string ifMatch = null, string xImpersonation = null, bool? summary = null, List<Operation> operation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Patch folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> PatchFolderAsync(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Patch folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="operation"></param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> PatchFolderWithHttpInfoAsync(string itemUri, List<Operation> operation, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="requestBody"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of Dictionary&lt;string, Object&gt;</returns>
        System.Threading.Tasks.Task<Dictionary<string, Object>> UpdateFolderAsync(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update folder
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="itemUri">Folder uri.</param>
        /// <param name="requestBody"></param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <param name="ifMatch"> (optional)</param>
        /// <param name="disableFulltext"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <returns>Task of ApiResponse (Dictionary&lt;string, Object&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<Dictionary<string, Object>>> UpdateFolderWithHttpInfoAsync(string itemUri, Dictionary<string, Object> requestBody, string ifMatch = null, bool? disableFulltext = null, string xImpersonation = null, bool? summary = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
