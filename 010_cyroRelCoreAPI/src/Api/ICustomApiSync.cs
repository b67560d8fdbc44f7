/*
 * Declares the blocking plugin calls, each matching its Async counterpart minus the
 * CancellationToken. They run a plugin by pluginName or list plugins, and each has a WithHttpInfo
 * variant returning ApiResponse.
 */
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Model;
using System;
using System.Collections.Generic;
namespace cyroRel.Core.API.Api
{
    public interface ICustomApiSync : IApiAccessor
    {
        /// <summary>
        /// pluginName is the only required parameter, so ExecutePlugin(name) is the minimal call;
        /// its Object result carries no static type.
        /// </summary>
        Object ExecutePlugin(string pluginName, string swaggerQueryParam = null, string xImpersonation = null);
        ApiResponse<Object> ExecutePluginWithHttpInfo(string pluginName, string swaggerQueryParam = null, string xImpersonation = null);
        Object ExecutePluginParam(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null);
        ApiResponse<Object> ExecutePluginParamWithHttpInfo(string pluginName, string swaggerQueryParam = null, string xImpersonation = null, Object body = null);
        List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO> GetPlugins(string xImpersonation = null);
        ApiResponse<List<IApiCustomPluginIApiCustomPluginMetadataPluginStatusDTO>> GetPluginsWithHttpInfo(string xImpersonation = null);
    }
}
