using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        System.IO.Stream DownloadMail(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null);
        ApiResponse<System.IO.Stream> DownloadMailWithHttpInfo(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null);
        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        Task<System.IO.Stream> DownloadMailAsync(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<System.IO.Stream>> DownloadMailWithHttpInfoAsync(string searchField, string searchValue, string conSearchField = null, string conSearchValue = null, int? docVersion = null, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface IDocsApi : IDocsApiSync, IDocsApiAsync
    {

    }
}
