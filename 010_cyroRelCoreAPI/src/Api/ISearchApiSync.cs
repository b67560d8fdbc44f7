using System.Collections.Generic;
using RestSharp;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;

namespace cyroRel.Core.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISearchApiSync : IApiAccessor
    {
        #region Synchronous Operations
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
        /// <returns>SearchResultDTO</returns>
        SearchResultDTO GetByFulltext(string searchText = null, SearchScope? scope = null, HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null);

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
        /// <returns>ApiResponse of SearchResultDTO</returns>
        ApiResponse<SearchResultDTO> GetByFulltextWithHttpInfo(string searchText = null, SearchScope? scope = null, HierarchySiteType? siteType = null, string itemUri = null, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null);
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
        /// <returns>SearchResultDTO</returns>
        SearchResultDTO GetBySearchQuery(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, SearchQuery searchQuery = null);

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
        /// <returns>ApiResponse of SearchResultDTO</returns>
        ApiResponse<SearchResultDTO> GetBySearchQueryWithHttpInfo(bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, SearchQuery searchQuery = null);
        /// <summary>
        /// Returns a list of search forms.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>List&lt;SearchFormDTO&gt;</returns>
        List<SearchFormDTO> GetForms(string xImpersonation = null);

        /// <summary>
        /// Returns a list of search forms.
        /// </summary>
        /// <exception cref="cyroRel.Core.API.Client.ApiException">Thrown when fails to make API call</exception>
        /// <param name="xImpersonation"> (optional)</param>
        /// <returns>ApiResponse of List&lt;SearchFormDTO&gt;</returns>
        ApiResponse<List<SearchFormDTO>> GetFormsWithHttpInfo(string xImpersonation = null);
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
        /// <returns>SearchResultDTO</returns>
        SearchResultDTO Search(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null);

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
        /// <returns>ApiResponse of SearchResultDTO</returns>
        ApiResponse<SearchResultDTO> SearchWithHttpInfo(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null);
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
        /// <returns>SearchResultDTO</returns>
        SearchResultDTO SearchParam(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null);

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
        /// <returns>ApiResponse of SearchResultDTO</returns>
        ApiResponse<SearchResultDTO> SearchParamWithHttpInfo(int id, bool? useCommonNames = null, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, string select = null, Dictionary<string, object> requestBody = null);
        #endregion Synchronous Operations
    }
}
