using System;

using RestSharp;

using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial interface ITextTemplatesApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Test rendering of text template
        /// </summary>
        /// <remarks>
        /// Test rendering of text template
        /// </remarks>
        /// <param name="templateContextDTO">Template context configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>TemplateRenderResultDTO</returns>
        TemplateRenderResultDTO RenderTemplate(TemplateContextDTO templateContextDTO, string xImpersonation = null);

        /// <summary>
        /// Test rendering of text template
        /// </summary>
        /// <remarks>
        /// Test rendering of text template
        /// </remarks>
        /// <param name="templateContextDTO">Template context configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of TemplateRenderResultDTO</returns>
        ApiResponse<TemplateRenderResultDTO> RenderTemplateWithHttpInfo(TemplateContextDTO templateContextDTO, string xImpersonation = null);
        /// <summary>
        /// Make Email job entry
        /// </summary>
        /// <remarks>
        /// Make Email job entry
        /// </remarks>
        /// <param name="sendTemplateEmailRequestDTO">Email send configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>Guid</returns>
        Guid SendTemplateEmail(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null);

        /// <summary>
        /// Make Email job entry
        /// </summary>
        /// <remarks>
        /// Make Email job entry
        /// </remarks>
        /// <param name="sendTemplateEmailRequestDTO">Email send configuration</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of Guid</returns>
        ApiResponse<Guid> SendTemplateEmailWithHttpInfo(SendTemplateEmailRequestDTO sendTemplateEmailRequestDTO, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
