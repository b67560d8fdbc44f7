using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Core.API.Common;
using Microsoft.Extensions.Logging;
using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Model;
using System.Threading;
using System;

namespace cyroRel.Core.AdminAPI.Extensions.Access
{
    /// <summary>
    /// Wraps the generated settings client; calls run through WithApi under this instance's
    /// ImpersonationUser.
    /// </summary>
    public class SettingsApi : BaseAPI<Api.ISettingsApi>, ISettingsApi
    {
        public SettingsApi(ILogger log, Client.Configuration configuration, IAccessTokenFetcher accessTokenFetcher = null, string impersonationUser = null) : base(log, configuration, new Api.SettingsApi(configuration), accessTokenFetcher, impersonationUser)
        { }
        /// <summary>
        /// Copies an existing wrapper, optionally impersonating another user.
        /// </summary>
        public SettingsApi(SettingsApi template, string impersonationUser = null) : base(template, impersonationUser)
        { }
        /// <summary>
        /// Cast back to the concrete configuration type given to the generated client at
        /// construction.
        /// </summary>
        public Client.Configuration Configuration => (Client.Configuration)_api.Configuration;

        /// <summary>
        /// Detail about archive settings on concrete archive
        /// </summary>
        /// <param name="archiveId">shortcut for archive</param>
        /// <param name="xImpersonation">Impersonate clients can send this header which is GUID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Archive Setting</returns>
        public Task<DBSettingDTO> GetDbAsync(int archiveId, string xImpersonation = null, CancellationToken cancellationToken = default)
        {
            // The xImpersonation argument is not used; the header value always comes from
            // ImpersonationUser.
            return WithApi(() => _api.GetDbAsync(archiveId, ImpersonationUser, cancellationToken));
        }

        /// <summary>
        /// Detail about archive settings on default archive
        /// </summary>
        /// <param name="xImpersonation">Impersonate clients can send this header which is GUID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Archive Setting</returns>
        public Task<DBSettingDTO> GetDbDefaultAsync(string xImpersonation = null, CancellationToken cancellationToken = default)
        {
            // As with GetDbAsync, xImpersonation is ignored in favour of ImpersonationUser.
            return WithApi(() => _api.GetDbDefaultAsync(ImpersonationUser, cancellationToken));
        }

        /// <summary>
        /// List of archives
        /// </summary>
        /// <remarks>The meaning of the parameter is described in Archive Setting/Introduction.</remarks>
        /// <param name="includeAll">unique access to archives - div element classes are ignored</param>
        /// <param name="xImpersonation">Impersonate clients can send this header which is GUID (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>List of archives</returns>
        public Task<List<DBSettingDTO>> ListDbAsync(bool? includeAll = default, string xImpersonation = null, CancellationToken cancellationToken = default)
        {
            // Here too xImpersonation is ignored, and ImpersonationUser is passed instead.
            return WithApi(() => _api.ListDbAsync(includeAll, ImpersonationUser, cancellationToken));
        }

        /// <summary>
        /// Archives reloading
        /// </summary>
        /// <remarks>The meaning of the parameter is described in Archive Setting/Introduction.</remarks>
        /// <param name="id">nullable Guid identifying reloading (optional)</param>
        /// <param name="waitForReload"> (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Result of reloading</returns>
        public Task<ReloadResult> ReloadArchivesAsync(Guid? id = default, bool? waitForReload = default, CancellationToken cancellationToken = default)
        {
            // The CheckArchivesOnly and ForceReload constants below are the named values for id.
            return WithApi(() => _api.ReloadArchivesAsync(id, waitForReload, ImpersonationUser, cancellationToken));
        }

        /// <summary>
        /// Guid.Empty, given a name so callers can pass it as the id to ReloadArchivesAsync.
        /// </summary>
        public static readonly Guid CheckArchivesOnly = Guid.Empty;

        /// <summary>
        /// A null id, given a name so callers can pass it to ReloadArchivesAsync.
        /// </summary>
        public static readonly Guid? ForceReload = null;
    }
}
