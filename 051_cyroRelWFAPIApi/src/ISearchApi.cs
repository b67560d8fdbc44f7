using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using cyroRel.WF.API.Client;
using cyroRel.WF.Abstractions.Models;
using System.Text.Json;


namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISearchApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void GetSearchFields(string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> GetSearchFieldsWithHttpInfo(string apiVersion = null, string impersonationUid = null);
        /// <summary>
        /// get 
        /// </summary>
       /// <param name="queryName">Search query used when security is applied on the query</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        
        /// <param name="requestBody">Additional parameters for the security query</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void SavedSearch(string queryName, string uid, int? skip = default(int?), int? take = default(int?), string apiVersion = null, Dictionary<string, string> requestBody = null, string impersonationUid = null);

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="queryName">Search query used when security is applied on the query</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        
        /// <param name="requestBody">Additional parameters for the security query</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> SavedSearchWithHttpInfo(string queryName, string uid, int? skip = default(int?), int? take = default(int?), string apiVersion = null, Dictionary<string, string> requestBody = null, string impersonationUid = null);
        /// <summary>
        /// get 
        /// </summary>
       /// <param name="query">Search query used when security is applied on the query.</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="advanced">Handles processing of the search response</param>
       /// <param name="sortField">Sets the field used for sorting search results</param>
       /// <param name="sortDirection">Sets the direction used for sorting search results</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns></returns>
        void Search(string query, string uid, bool? advanced = default(bool?), string sortField = null, SortOrder sortDirection = default(SortOrder), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null);

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="query">Search query used when security is applied on the query.</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="advanced">Handles processing of the search response</param>
       /// <param name="sortField">Sets the field used for sorting search results</param>
       /// <param name="sortDirection">Sets the direction used for sorting search results</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<object> SearchWithHttpInfo(string query, string uid, bool? advanced = default(bool?), string sortField = null, SortOrder sortDirection = default(SortOrder), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null);

        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface ISearchApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// get 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task GetSearchFieldsWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> GetSearchFieldsWithHttpInfoWithConfigAsync(string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task GetSearchFieldsAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> GetSearchFieldsWithHttpInfoAsync(string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// get 
        /// </summary>
        /// <param name="queryName">Search query used when security is applied on the query</param>
        /// <param name="uid">Unique ID for synchronizing search sets</param>
        /// <param name="skip">Pagination setting to skip (maximum 500)</param>
        /// <param name="take">Pagination setting to take (maximum 500)</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="requestBody">Additional parameters for the security query</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SavedSearchWithConfigAsync(string queryName, string uid, int? skip = default(int?), int? take = default(int?), string apiVersion = null, Dictionary<string, string> requestBody = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="queryName">Search query used when security is applied on the query</param>
        /// <param name="uid">Unique ID for synchronizing search sets</param>
        /// <param name="skip">Pagination setting to skip (maximum 500)</param>
        /// <param name="take">Pagination setting to take (maximum 500)</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="requestBody">Additional parameters for the security query</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SavedSearchWithHttpInfoWithConfigAsync(string queryName, string uid, int? skip = default(int?), int? take = default(int?), string apiVersion = null, Dictionary<string, string> requestBody = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="queryName">Search query used when security is applied on the query</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        
        /// <param name="requestBody">Additional parameters for the security query</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SavedSearchAsync(string queryName, string uid, int? skip = default(int?), int? take = default(int?), string apiVersion = null, Dictionary<string, string> requestBody = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="queryName">Search query used when security is applied on the query</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        
        /// <param name="requestBody">Additional parameters for the security query</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SavedSearchWithHttpInfoAsync(string queryName, string uid, int? skip = default(int?), int? take = default(int?), string apiVersion = null, Dictionary<string, string> requestBody = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        /// <summary>
        /// get 
        /// </summary>
        /// <param name="query">Search query used when security is applied on the query.</param>
        /// <param name="uid">Unique ID for synchronizing search sets</param>
        /// <param name="advanced">Handles processing of the search response</param>
        /// <param name="sortField">Sets the field used for sorting search results</param>
        /// <param name="sortDirection">Sets the direction used for sorting search results</param>
        /// <param name="skip">Pagination setting to skip (maximum 500)</param>
        /// <param name="take">Pagination setting to take (maximum 500)</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SearchWithConfigAsync(string query, string uid, bool? advanced = default(bool?), string sortField = null, SortOrder sortDirection = default(SortOrder), int? skip = default(int?), int? take = default(int?), string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
        /// <param name="query">Search query used when security is applied on the query.</param>
        /// <param name="uid">Unique ID for synchronizing search sets</param>
        /// <param name="advanced">Handles processing of the search response</param>
        /// <param name="sortField">Sets the field used for sorting search results</param>
        /// <param name="sortDirection">Sets the direction used for sorting search results</param>
        /// <param name="skip">Pagination setting to skip (maximum 500)</param>
        /// <param name="take">Pagination setting to take (maximum 500)</param>
        /// <param name="apiVersion">service version</param>
        /// <param name="configuration">Adjusts the client configuration for this call</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SearchWithHttpInfoWithConfigAsync(string query, string uid, bool? advanced = default(bool?), string sortField = null, SortOrder sortDirection = default(SortOrder), int? skip = default(int?), int? take = default(int?), string apiVersion = null, Action<Configuration> configuration = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="query">Search query used when security is applied on the query.</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="advanced">Handles processing of the search response</param>
       /// <param name="sortField">Sets the field used for sorting search results</param>
       /// <param name="sortDirection">Sets the direction used for sorting search results</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task SearchAsync(string query, string uid, bool? advanced = default(bool?), string sortField = null, SortOrder sortDirection = default(SortOrder), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));

        /// <summary>
        /// get 
        /// </summary>
       /// <param name="query">Search query used when security is applied on the query.</param>
       /// <param name="uid">Unique ID for synchronizing search sets</param>
       /// <param name="advanced">Handles processing of the search response</param>
       /// <param name="sortField">Sets the field used for sorting search results</param>
       /// <param name="sortDirection">Sets the direction used for sorting search results</param>
       /// <param name="skip">Pagination setting to skip||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="take">Pagination setting to take||
        /// --maximum                   500||
        /// --exclusiveMaximum          false</param>
       /// <param name="apiVersion">service version</param>
        /// <param name="impersonationUid">License impersonation uid</param>
        /// <param name="cancellationToken">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> SearchWithHttpInfoAsync(string query, string uid, bool? advanced = default(bool?), string sortField = null, SortOrder sortDirection = default(SortOrder), int? skip = default(int?), int? take = default(int?), string apiVersion = null, string impersonationUid = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }    
}
