/*
 * Wraps a generated service-job admin client so callers can list, create, read, update and delete
 * service jobs, initialize them, change their status, track their progress, and read or clear
 * their logs. Each method passes its arguments unchanged to the matching call on the inner client
 * held in _api and adds the ImpersonationUser value. Each call runs through the base class's
 * WithApi helper, and the method returns that helper's task. The inner client is built from the
 * same configuration object that is handed to the base class.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using cyroRel.Core.API.Common;
using cyroRel.Core.AdminAPI.Api;
using cyroRel.Core.AdminAPI.Model;
using Microsoft.Extensions.Logging;

namespace cyroRel.Core.AdminAPI.Extensions.Access
{
    public class ServiceJobsApi : BaseAPI<Api.IServiceJobsApi>, IServiceJobsApi
    {
        /// <summary>
        /// The configuration both builds the inner generated client and goes to the base class;
        /// accessTokenFetcher and impersonationUser are null when omitted.
        /// </summary>
        public ServiceJobsApi(ILogger log, Client.Configuration configuration, IAccessTokenFetcher accessTokenFetcher = null, string impersonationUser = null) : base(log, configuration, new Api.ServiceJobsApi(configuration), accessTokenFetcher, impersonationUser)
        { }
        /// <summary>
        /// Builds a wrapper from an existing one by passing the template and a possibly different
        /// impersonation user to the base constructor.
        /// </summary>
        public ServiceJobsApi(ServiceJobsApi template, string impersonationUser = null) : base(template, impersonationUser)
        { }
        /// <summary>
        /// The direct cast throws InvalidCastException if the inner client's configuration is not a
        /// Client.Configuration.
        /// </summary>
        public Client.Configuration Configuration => (Client.Configuration)_api.Configuration;

        public Task<List<ServiceJob>> AdminServiceJobsListAsync(ServiceJobProduct? product = default, ServiceJobClassType? jobClassTypeFilter = default, bool? fetchRunning = default, bool? fetchNonRunning = default, bool? fetchDetails = default)
        {
            return WithApi(() => _api.AdminServiceJobsListAsync(product, jobClassTypeFilter, fetchRunning, fetchNonRunning, fetchDetails, ImpersonationUser));
        }

        public Task<string> AdminServiceJobsCreateAsync(ServiceJob serviceJob)
        {
            return WithApi(() => _api.AdminServiceJobsCreateAsync(serviceJob, ImpersonationUser));
        }

        public Task<ServiceJob> AdminServiceJobsGetAsync(string jobId, ServiceJobClassType? jobClassTypeFilter = default, bool? fetchRunning = default, bool? fetchNonRunning = default, bool? fetchDetails = default)
        {
            return WithApi(() => _api.AdminServiceJobsGetAsync(jobId, jobClassTypeFilter, fetchRunning, fetchNonRunning, fetchDetails, ImpersonationUser));
        }

        public Task AdminServiceJobsUpdateAsync(ServiceJob serviceJob)
        {
            return WithApi(() => _api.AdminServiceJobsUpdateAsync(serviceJob, ImpersonationUser));
        }

        public Task<bool> AdminServiceJobsDeleteAsync(string jobId)
        {
            return WithApi(() => _api.AdminServiceJobsDeleteAsync(jobId, ImpersonationUser));
        }

        public Task<ServiceJob> AdminServiceJobsInitializeAsync(ServiceJobClassType? targetClassTypeForSettings = default, ServiceJob serviceJob = default)
        {
            // Unlike most calls here, the inner method takes the impersonation user before the
            // job, so the positional arguments must stay in this order.
            return WithApi(() => _api.AdminServiceJobsInitializeAsync(targetClassTypeForSettings, ImpersonationUser, serviceJob));
        }

        public Task<ServiceJobAction> AdminServiceJobsChangeStatusAsync(string jobId, ServiceJobAction status)
        {
            return WithApi(() => _api.AdminServiceJobsChangeStatusAsync(jobId, status, ImpersonationUser));
        }

        public Task<ServiceJobProgress> AdminServiceJobsGetProgressAsync(string jobId, ServiceJobClassType? jobClassType = default)
        {
            return WithApi(() => _api.AdminServiceJobsGetProgressAsync(jobId, jobClassType, ImpersonationUser));
        }

        public Task<ServiceJobLogEntries> AdminServiceJobsListLogsAsync(string jobId, bool? summary = default, int? pagesize = default, int? pagenum = default, ServiceJobFilterSort serviceJobFilterSort = default)
        {
            // Here the impersonation user is the second argument, ahead of the summary flag and
            // the paging and sort options.
            return WithApi(() => _api.AdminServiceJobsListLogsAsync(jobId, ImpersonationUser, summary, pagesize, pagenum, serviceJobFilterSort));
        }

        public Task AdminServiceJobsDeleteLogsAsync(string jobId)
        {
            return WithApi(() => _api.AdminServiceJobsDeleteLogsAsync(jobId, ImpersonationUser));
        }

        public Task<ServiceJobDefaults> AdminServiceJobsGetDefaultsAsync(string jobId)
        {
            return WithApi(() => _api.AdminServiceJobsGetDefaultsAsync(jobId, ImpersonationUser));
        }
    }
}
