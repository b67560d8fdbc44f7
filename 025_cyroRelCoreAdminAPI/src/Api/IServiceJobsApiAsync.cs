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
    public partial interface IServiceJobsApiAsync : IApiAccessor
    {
        #region Asynchronous Operations
        /// <summary>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </summary>
        /// <remarks>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </remarks>
        /// <param name="jobId">The job id to change status of</param>
        /// <param name="status">New job status</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobAction</returns>
        System.Threading.Tasks.Task<ServiceJobAction> AdminServiceJobsChangeStatusAsync(string jobId, ServiceJobAction status, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </summary>
        /// <remarks>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </remarks>
        /// <param name="jobId">The job id to change status of</param>
        /// <param name="status">New job status</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobAction)</returns>
        System.Threading.Tasks.Task<ApiResponse<ServiceJobAction>> AdminServiceJobsChangeStatusWithHttpInfoAsync(string jobId, ServiceJobAction status, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Create job
        /// </summary>
        /// <remarks>
        /// Create a new job with the specified job configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to create</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of string</returns>
        System.Threading.Tasks.Task<string> AdminServiceJobsCreateAsync(ServiceJob serviceJob, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create job
        /// </summary>
        /// <remarks>
        /// Create a new job with the specified job configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to create</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (string)</returns>
        System.Threading.Tasks.Task<ApiResponse<string>> AdminServiceJobsCreateWithHttpInfoAsync(ServiceJob serviceJob, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete job
        /// </summary>
        /// <remarks>
        /// Delete the specified jobId. If Job is running at the time of deletion it will be stopped first
        /// </remarks>
        /// <param name="jobId">Job id to delete</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of bool</returns>
        System.Threading.Tasks.Task<bool> AdminServiceJobsDeleteAsync(string jobId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete job
        /// </summary>
        /// <remarks>
        /// Delete the specified jobId. If Job is running at the time of deletion it will be stopped first
        /// </remarks>
        /// <param name="jobId">Job id to delete</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (bool)</returns>
        System.Threading.Tasks.Task<ApiResponse<bool>> AdminServiceJobsDeleteWithHttpInfoAsync(string jobId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Delete job logs
        /// </summary>
        /// <remarks>
        /// Deletes all logs related to the specified jobId
        /// </remarks>
        /// <param name="jobId">Job id to delete logs from</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdminServiceJobsDeleteLogsAsync(string jobId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Delete job logs
        /// </summary>
        /// <remarks>
        /// Deletes all logs related to the specified jobId
        /// </remarks>
        /// <param name="jobId">Job id to delete logs from</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> AdminServiceJobsDeleteLogsWithHttpInfoAsync(string jobId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get job status
        /// </summary>
        /// <remarks>
        /// Get the job status with specified jobId
        /// </remarks>
        /// <param name="jobId">Fetch specific job by jobId</param>
        /// <param name="jobClassTypeFilter">Filter job list by specific jobClassType (optional)</param>
        /// <param name="fetchRunning">Specify to fetch running jobs (optional)</param>
        /// <param name="fetchNonRunning">Specify to fetch non-running jobs (optional)</param>
        /// <param name="fetchDetails">Specify to fetch job details (depending on job class type, may be fast to fetch or slow depending on job) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJob</returns>
        System.Threading.Tasks.Task<ServiceJob> AdminServiceJobsGetAsync(string jobId, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get job status
        /// </summary>
        /// <remarks>
        /// Get the job status with specified jobId
        /// </remarks>
        /// <param name="jobId">Fetch specific job by jobId</param>
        /// <param name="jobClassTypeFilter">Filter job list by specific jobClassType (optional)</param>
        /// <param name="fetchRunning">Specify to fetch running jobs (optional)</param>
        /// <param name="fetchNonRunning">Specify to fetch non-running jobs (optional)</param>
        /// <param name="fetchDetails">Specify to fetch job details (depending on job class type, may be fast to fetch or slow depending on job) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJob)</returns>
        System.Threading.Tasks.Task<ApiResponse<ServiceJob>> AdminServiceJobsGetWithHttpInfoAsync(string jobId, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get JobDefault settings
        /// </summary>
        /// <remarks>
        /// Gets all job default settings (without including job specific settings)
        /// </remarks>
        /// <param name="jobId">Get settings for specific jobId</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobDefaults</returns>
        System.Threading.Tasks.Task<ServiceJobDefaults> AdminServiceJobsGetDefaultsAsync(string jobId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get JobDefault settings
        /// </summary>
        /// <remarks>
        /// Gets all job default settings (without including job specific settings)
        /// </remarks>
        /// <param name="jobId">Get settings for specific jobId</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobDefaults)</returns>
        System.Threading.Tasks.Task<ApiResponse<ServiceJobDefaults>> AdminServiceJobsGetDefaultsWithHttpInfoAsync(string jobId, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get job progress
        /// </summary>
        /// <remarks>
        /// Get job progress with specified jobId
        /// </remarks>
        /// <param name="jobId">The job id to get status for</param>
        /// <param name="jobClassType">Filter job list by specific jobClassType (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobProgress</returns>
        System.Threading.Tasks.Task<ServiceJobProgress> AdminServiceJobsGetProgressAsync(string jobId, ServiceJobClassType? jobClassType = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get job progress
        /// </summary>
        /// <remarks>
        /// Get job progress with specified jobId
        /// </remarks>
        /// <param name="jobId">The job id to get status for</param>
        /// <param name="jobClassType">Filter job list by specific jobClassType (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobProgress)</returns>
        System.Threading.Tasks.Task<ApiResponse<ServiceJobProgress>> AdminServiceJobsGetProgressWithHttpInfoAsync(string jobId, ServiceJobClassType? jobClassType = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Create job configuration template (for all job types)
        /// </summary>
        /// <remarks>
        /// Returns a new job configuration with all valid job settings
        /// </remarks>
        /// <param name="targetClassTypeForSettings">Job type and job configuration to create as template (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="serviceJob">Job configuration to create (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJob</returns>
        System.Threading.Tasks.Task<ServiceJob> AdminServiceJobsInitializeAsync(ServiceJobClassType? targetClassTypeForSettings = null, string xImpersonation = null, ServiceJob serviceJob = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Create job configuration template (for all job types)
        /// </summary>
        /// <remarks>
        /// Returns a new job configuration with all valid job settings
        /// </remarks>
        /// <param name="targetClassTypeForSettings">Job type and job configuration to create as template (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="serviceJob">Job configuration to create (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJob)</returns>
        System.Threading.Tasks.Task<ApiResponse<ServiceJob>> AdminServiceJobsInitializeWithHttpInfoAsync(ServiceJobClassType? targetClassTypeForSettings = null, string xImpersonation = null, ServiceJob serviceJob = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get job list
        /// </summary>
        /// <remarks>
        /// Gets all existing jobs
        /// </remarks>
        /// <param name="product">Filter job list by specific product (optional)</param>
        /// <param name="jobClassTypeFilter">Filter job list by specific jobClassType (optional)</param>
        /// <param name="fetchRunning">Specify to fetch running jobs (optional)</param>
        /// <param name="fetchNonRunning">Specify to fetch non-running jobs (optional)</param>
        /// <param name="fetchDetails">Specify to fetch job details (depending on job class type, may be fast to fetch or slow depending on job) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of List&lt;ServiceJob&gt;</returns>
        System.Threading.Tasks.Task<List<ServiceJob>> AdminServiceJobsListAsync(ServiceJobProduct? product = null, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get job list
        /// </summary>
        /// <remarks>
        /// Gets all existing jobs
        /// </remarks>
        /// <param name="product">Filter job list by specific product (optional)</param>
        /// <param name="jobClassTypeFilter">Filter job list by specific jobClassType (optional)</param>
        /// <param name="fetchRunning">Specify to fetch running jobs (optional)</param>
        /// <param name="fetchNonRunning">Specify to fetch non-running jobs (optional)</param>
        /// <param name="fetchDetails">Specify to fetch job details (depending on job class type, may be fast to fetch or slow depending on job) (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (List&lt;ServiceJob&gt;)</returns>
        System.Threading.Tasks.Task<ApiResponse<List<ServiceJob>>> AdminServiceJobsListWithHttpInfoAsync(ServiceJobProduct? product = null, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Get special job logs
        /// </summary>
        /// <remarks>
        /// Get stored job logs with specified id
        /// </remarks>
        /// <param name="jobId">The job id to get logs for</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="summary">Fetch log summary only (optional)</param>
        /// <param name="pagesize">Size of page to return (optional)</param>
        /// <param name="pagenum">Page number to return (first page is 1) (optional)</param>
        /// <param name="serviceJobFilterSort">Filter and sort configuration (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ServiceJobLogEntries</returns>
        System.Threading.Tasks.Task<ServiceJobLogEntries> AdminServiceJobsListLogsAsync(string jobId, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ServiceJobFilterSort serviceJobFilterSort = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get special job logs
        /// </summary>
        /// <remarks>
        /// Get stored job logs with specified id
        /// </remarks>
        /// <param name="jobId">The job id to get logs for</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="summary">Fetch log summary only (optional)</param>
        /// <param name="pagesize">Size of page to return (optional)</param>
        /// <param name="pagenum">Page number to return (first page is 1) (optional)</param>
        /// <param name="serviceJobFilterSort">Filter and sort configuration (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse (ServiceJobLogEntries)</returns>
        System.Threading.Tasks.Task<ApiResponse<ServiceJobLogEntries>> AdminServiceJobsListLogsWithHttpInfoAsync(string jobId, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ServiceJobFilterSort serviceJobFilterSort = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Update job
        /// </summary>
        /// <remarks>
        /// Update the job with the specified jobId. If job is running it will be stopped first to update configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to update</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of void</returns>
        System.Threading.Tasks.Task AdminServiceJobsUpdateAsync(ServiceJob serviceJob, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Update job
        /// </summary>
        /// <remarks>
        /// Update the job with the specified jobId. If job is running it will be stopped first to update configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to update</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="cancellationToken">Cancellation Token to cancel the request.</param>
        /// <returns>Task of ApiResponse</returns>
        System.Threading.Tasks.Task<ApiResponse<Object>> AdminServiceJobsUpdateWithHttpInfoAsync(ServiceJob serviceJob, string xImpersonation = null, CancellationToken cancellationToken = default(CancellationToken));
        #endregion Asynchronous Operations
    }
}
