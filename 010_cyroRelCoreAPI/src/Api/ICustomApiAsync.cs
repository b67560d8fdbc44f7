/*
 * Declares awaitable calls that run a plugin named by the required pluginName string, and a call
 * that lists plugins as IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO items. Plugin
 * results are typed only as Object, so callers must inspect or cast them.
 */
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
namespace cyroRel.Core.API.Api
{
    public interface ICustomApiAsync : IApiAccessor
    {
        Task<Object> ExecutePluginAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Object>> ExecutePluginWithHttpInfoAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// ExecutePluginParamAsync differs from ExecutePluginAsync only by an optional Object body,
        /// placed after xImpersonation and before the CancellationToken.
        /// </summary>
        Task<Object> ExecutePluginParamAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<Object>> ExecutePluginParamWithHttpInfoAsync(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null, CancellationToken cancellationToken = default);
        Task<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>> GetPluginsAsync(string xImpersonation = null, CancellationToken cancellationToken = default);
        Task<ApiResponse<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>>> GetPluginsWithHttpInfoAsync(string xImpersonation = null, CancellationToken cancellationToken = default);
    }
}
