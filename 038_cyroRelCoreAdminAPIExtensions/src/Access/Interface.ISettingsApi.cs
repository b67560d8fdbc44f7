/*
 * Defines asynchronous reads of DB settings by archive id, as a default, or as a list, plus an
 * archive reload, all against the endpoint in Configuration.
 */
using cyroRel.Core.AdminAPI.Model;
namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface ISettingsApi
{
    /// <summary>
    /// Gets the current associated endpoint settings specified at construction.
    /// </summary>
    /// <value>The configuration.</value>
    cyroRel.Core.AdminAPI.Client.Configuration Configuration { get; }
    /// <summary>
    /// The optional xImpersonation string and the cancellation token appear on all three DB reads,
    /// and both take defaults when omitted.
    /// </summary>
    System.Threading.Tasks.Task<DBSettingDTO> GetDbAsync(int archiveId, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default);
    System.Threading.Tasks.Task<DBSettingDTO> GetDbDefaultAsync(string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default);
    System.Threading.Tasks.Task<List<DBSettingDTO>> ListDbAsync(bool? includeAll = default, string xImpersonation = null, System.Threading.CancellationToken cancellationToken = default);
    System.Threading.Tasks.Task<ReloadResult> ReloadArchivesAsync(Guid? id = default, bool? waitForReload = default, System.Threading.CancellationToken cancellationToken = default);
}
