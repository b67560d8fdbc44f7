using System;
using System.Collections.Generic;

using RestSharp;

using cyroRel.Core.AdminAPI.Client;
using cyroRel.Core.AdminAPI.Model;

namespace cyroRel.Core.AdminAPI.Api
{
    /// <summary>
    /// Represents a collection of functions to interact with the API endpoints
    /// </summary>
    public partial interface ISettingsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Get database settings by Archive Id
        /// </summary>
        /// <remarks>
        /// Get database settings by Archive Id
        /// </remarks>
        /// <param name="archiveId">Archive&#x27;s Id</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>DBSettingDTO</returns>
        DBSettingDTO GetDb(int archiveId, string xImpersonation = null);

        /// <summary>
        /// Get database settings by Archive Id
        /// </summary>
        /// <remarks>
        /// Get database settings by Archive Id
        /// </remarks>
        /// <param name="archiveId">Archive&#x27;s Id</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of DBSettingDTO</returns>
        ApiResponse<DBSettingDTO> GetDbWithHttpInfo(int archiveId, string xImpersonation = null);
        /// <summary>
        /// Get the database settings
        /// </summary>
        /// <remarks>
        /// Get database settings for the cyroRel.Core
        /// </remarks>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>DBSettingDTO</returns>
        DBSettingDTO GetDbDefault(string xImpersonation = null);

        /// <summary>
        /// Get the database settings
        /// </summary>
        /// <remarks>
        /// Get database settings for the cyroRel.Core
        /// </remarks>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of DBSettingDTO</returns>
        ApiResponse<DBSettingDTO> GetDbDefaultWithHttpInfo(string xImpersonation = null);
        /// <summary>
        /// Get all database settings
        /// </summary>
        /// <remarks>
        /// Get a list of all database settings for all archives
        /// </remarks>
        /// <param name="includeAll">If true, inactive and legacy settings will also be returned (including default settings for use in new connection settings) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>List&lt;DBSettingDTO&gt;</returns>
        List<DBSettingDTO> ListDb(bool? includeAll = null, string xImpersonation = null);

        /// <summary>
        /// Get all database settings
        /// </summary>
        /// <remarks>
        /// Get a list of all database settings for all archives
        /// </remarks>
        /// <param name="includeAll">If true, inactive and legacy settings will also be returned (including default settings for use in new connection settings) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of List&lt;DBSettingDTO&gt;</returns>
        ApiResponse<List<DBSettingDTO>> ListDbWithHttpInfo(bool? includeAll = null, string xImpersonation = null);
        /// <summary>
        /// Reload archives
        /// </summary>
        /// <remarks>
        /// Sets Reload flag. The reload flag is only reset when all servers in the cluster have reloaded their configuration.
        /// </remarks>
        /// <param name="id">Archive Id (optional)</param>
        /// <param name="waitForReload">If true, wait for reload to complete (max 30 seconds before returning DateTime.MinValue) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ReloadResult</returns>
        ReloadResult ReloadArchives(Guid? id = null, bool? waitForReload = null, string xImpersonation = null);

        /// <summary>
        /// Reload archives
        /// </summary>
        /// <remarks>
        /// Sets Reload flag. The reload flag is only reset when all servers in the cluster have reloaded their configuration.
        /// </remarks>
        /// <param name="id">Archive Id (optional)</param>
        /// <param name="waitForReload">If true, wait for reload to complete (max 30 seconds before returning DateTime.MinValue) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of ReloadResult</returns>
        ApiResponse<ReloadResult> ReloadArchivesWithHttpInfo(Guid? id = null, bool? waitForReload = null, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
