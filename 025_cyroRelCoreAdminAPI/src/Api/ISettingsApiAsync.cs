using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

using RestSharp;

using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial interface ISettingsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Get database settings by Archive Id
        /// </summary>
        /// <remarks>
        /// Get database settings by Archive Id
        /// </remarks>
        /// <param name="archiveId">Archive&#x27;s Id</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DBSettingDTO</returns>
        System.Threading.Tasks.Task<DBSettingDTO> GetDbAsync(int archiveId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get database settings by Archive Id
        /// </summary>
        /// <remarks>
        /// Get database settings by Archive Id
        /// </remarks>
        /// <param name="archiveId">Archive&#x27;s Id</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (DBSettingDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<DBSettingDTO>> GetDbWithHttpInfoAsync(int archiveId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get the database settings
        /// </summary>
        /// <remarks>
        /// Get database settings for the cyroRel.Core
        /// </remarks>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of DBSettingDTO</returns>
        System.Threading.Tasks.Task<DBSettingDTO> GetDbDefaultAsync(string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get the database settings
        /// </summary>
        /// <remarks>
        /// Get database settings for the cyroRel.Core
        /// </remarks>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (DBSettingDTO)</returns>
        System.Threading.Tasks.Task<ApiResponse<DBSettingDTO>> GetDbDefaultWithHttpInfoAsync(string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get all database settings
        /// </summary>
        /// <remarks>
        /// Get a list of all database settings for all archives
        /// </remarks>
        /// <param name="includeAll">If true, inactive and legacy settings will also be returned (including default settings for use in new connection settings) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;DBSettingDTO&gt;</returns>
        System.Threading.Tasks.Task<List<DBSettingDTO>> ListDbAsync(bool? includeAll = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get all database settings
        /// </summary>
        /// <remarks>
        /// Get a list of all database settings for all archives
        /// </remarks>
        /// <param name="includeAll">If true, inactive and legacy settings will also be returned (including default settings for use in new connection settings) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;DBSettingDTO&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<DBSettingDTO>>> ListDbWithHttpInfoAsync(bool? includeAll = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Reload archives
        /// </summary>
        /// <remarks>
        /// Sets Reload flag. The reload flag is only reset when all servers in the cluster have reloaded their configuration.
        /// </remarks>
        /// <param name="id">Archive Id (optional)</param>
        /// <param name="waitForReload">If true, wait for reload to complete (max 30 seconds before returning DateTime.MinValue) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ReloadResult</returns>
        System.Threading.Tasks.Task<ReloadResult> ReloadArchivesAsync(Guid? id = null, bool? waitForReload = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Reload archives
        /// </summary>
        /// <remarks>
        /// Sets Reload flag. The reload flag is only reset when all servers in the cluster have reloaded their configuration.
        /// </remarks>
        /// <param name="id">Archive Id (optional)</param>
        /// <param name="waitForReload">If true, wait for reload to complete (max 30 seconds before returning DateTime.MinValue) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ReloadResult)</returns>
        System.Threading.Tasks.Task<ApiResponse<ReloadResult>> ReloadArchivesWithHttpInfoAsync(Guid? id = null, bool? waitForReload = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
