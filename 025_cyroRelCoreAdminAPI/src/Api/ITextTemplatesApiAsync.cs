using System;
using System.Threading;
using System.Threading.Tasks;

using RestSharp;

using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial interface ITextTemplatesApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Test rendering of text template
        /// </summary>
        /// <remarks>
        /// Test rendering of text template
        /// </remarks>
        /// <param name="templateContextDTO">Template context configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of TemplateRenderResultDTO</returns>
        System.Threading.Tasks.Task<TemplateRenderResultDTO> RenderTemplateAsync(TemplateContextDTO templateContextDTO, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Test rendering of text template
        /// </summary>
        /// <remarks>
        /// Test rendering of text template
        /// </remarks>
        /// <param name="templateContextDTO">Template context configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (TemplateRenderResultDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<TemplateRenderResultDTO>> RenderTemplateWithHttpInfoAsync(TemplateContextDTO templateContextDTO, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Make Email job entry
        /// </summary>
        /// <remarks>
        /// Make Email job entry
        /// </remarks>
        /// <param name="sendTemplateEmailRequestDTO">Email send configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of Guid</returns>
        System.Threading.Tasks.Task<Guid> SendTemplateEmailAsync(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Make Email job entry
        /// </summary>
        /// <remarks>
        /// Make Email job entry
        /// </remarks>
        /// <param name="sendTemplateEmailRequestDTO">Email send configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (Guid)</returns>
        System.Threading.Tasks.Task<ApiResponse<Guid>> SendTemplateEmailWithHttpInfoAsync(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
