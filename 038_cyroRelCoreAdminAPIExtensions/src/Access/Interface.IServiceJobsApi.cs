/*
 * Defines asynchronous lifecycle calls for service jobs against the endpoint in Configuration,
 * covering listing, creation, reads, updates, deletion, status changes, progress, logs and
 * defaults. Create yields a string, and every later per-job call takes the job as a string jobId.
 */
using cyroRel.Core.AdminAPI.Model;
namespace cyroRel.Core.AdminAPI.Extensions.Access;

public interface IServiceJobsApi
{
    /// <summary>
    /// Gets the current associated endpoint settings specified at construction.
    /// </summary>
    /// <value>The configuration.</value>
    cyroRel.Core.AdminAPI.Client.Configuration Configuration { get; }

    /// <summary>
    /// Every filter is nullable with a null default, so a call with no arguments sets no product,
    /// class-type or running-state filter.
    /// </summary>
    System.Threading.Tasks.Task<System.Collections.Generic.List<cyroRel.Core.AdminAPI.Model.ServiceJob>> AdminServiceJobsListAsync(cyroRel.Core.AdminAPI.Model.ServiceJobProduct? product = null, cyroRel.Core.AdminAPI.Model.ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null);
    System.Threading.Tasks.Task<string> AdminServiceJobsCreateAsync(cyroRel.Core.AdminAPI.Model.ServiceJob serviceJob);
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.ServiceJob> AdminServiceJobsGetAsync(string jobId, cyroRel.Core.AdminAPI.Model.ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null);
    /// <summary>
    /// Update and log deletion return a plain Task, so a successful call carries no value back to
    /// the caller.
    /// </summary>
    System.Threading.Tasks.Task AdminServiceJobsUpdateAsync(ServiceJob serviceJob);
    System.Threading.Tasks.Task<bool> AdminServiceJobsDeleteAsync(string jobId);
    /// <summary>
    /// Both arguments are optional; the result is a ServiceJob, the same type that
    /// AdminServiceJobsCreateAsync and AdminServiceJobsUpdateAsync take.
    /// </summary>
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.ServiceJob> AdminServiceJobsInitializeAsync(cyroRel.Core.AdminAPI.Model.ServiceJobClassType? targetClassTypeForSettings = null, cyroRel.Core.AdminAPI.Model.ServiceJob serviceJob = null);
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.ServiceJobAction> AdminServiceJobsChangeStatusAsync(string jobId, cyroRel.Core.AdminAPI.Model.ServiceJobAction status);
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.ServiceJobProgress> AdminServiceJobsGetProgressAsync(string jobId, cyroRel.Core.AdminAPI.Model.ServiceJobClassType? jobClassType = null);

    System.Threading.Tasks.Task<ServiceJobLogEntries> AdminServiceJobsListLogsAsync(string jobId, bool? summary = null, int? pagesize = null, int? pagenum = null, ServiceJobFilterSort serviceJobFilterSortDTO = null);

    System.Threading.Tasks.Task AdminServiceJobsDeleteLogsAsync(string jobId);
    System.Threading.Tasks.Task<cyroRel.Core.AdminAPI.Model.ServiceJobDefaults> AdminServiceJobsGetDefaultsAsync(string jobId);
}
