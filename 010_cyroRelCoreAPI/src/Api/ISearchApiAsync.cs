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
    public interface ISearchApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Performs a fulltext search.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchText"> (optional)</param>
        /// <param name="scope"> (optional, default to CurrentFolder)</param>
        /// <param name="siteType"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        System.Threading.Tasks.Task<SearchResultDTO> GetByFulltextAsync(string searchText = null, SearchScope? scope = null, HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Performs a fulltext search.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="searchText"> (optional)</param>
        /// <param name="scope"> (optional, default to CurrentFolder)</param>
        /// <param name="siteType"> (optional)</param>
        /// <param name="itemUri"> (optional)</param>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<SearchResultDTO>> GetByFulltextWithHttpInfoAsync(string searchText = null, SearchScope? scope = null, HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Executes a search using an explicit search query payload.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="searchQuery"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        System.Threading.Tasks.Task<SearchResultDTO> GetBySearchQueryAsync(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, SearchQuery searchQuery = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Executes a search using an explicit search query payload.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="searchQuery"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<SearchResultDTO>> GetBySearchQueryWithHttpInfoAsync(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, SearchQuery searchQuery = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Returns a list of search forms.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;SearchFormDTO&gt;</returns>
        System.Threading.Tasks.Task<List<SearchFormDTO>> GetFormsAsync(string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns a list of search forms.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;SearchFormDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<SearchFormDTO>>> GetFormsWithHttpInfoAsync(string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Returns the results of the given search id (not hierarchy id!)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        System.Threading.Tasks.Task<SearchResultDTO> SearchAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns the results of the given search id (not hierarchy id!)
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<SearchResultDTO>> SearchWithHttpInfoAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Returns the results of the given search id with the given filters
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="requestBody"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of SearchResultDTO</returns>
        System.Threading.Tasks.Task<SearchResultDTO> SearchParamAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Returns the results of the given search id with the given filters
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="id"></param>
        /// <param name="useCommonNames"> (optional)</param>
        /// <param name="xImpersonation"> (optional)</param>
        /// <param name="summary"> (optional)</param>
        /// <param name="pagesize"> (optional)</param>
        /// <param name="pagenum"> (optional)</param>
        /// <param name="select"> (optional)</param>
        /// <param name="requestBody"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (SearchResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<SearchResultDTO>> SearchParamWithHttpInfoAsync(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
