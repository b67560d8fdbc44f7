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
    public interface INotificationsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        Guid SendEmail(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null);
        cyroRel.Core.AdminAPI.Client.ApiResponse<Guid> SendEmailWithHttpInfo(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null);
        #endregion Synchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface INotificationsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        Task<Guid> SendEmailAsync(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<cyroRel.Core.AdminAPI.Client.ApiResponse<Guid>> SendEmailWithHttpInfoAsync(string xImpersonation = null, SendEmailRequestDTO sendEmailRequestDTO = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        #endregion Asynchronous Operations
    }

    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public interface INotificationsApi : INotificationsApiSync, INotificationsApiAsync
    {

    }
}
