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
    public partial interface IServiceJobsApiSync : IApiAccessor
    {
        #region Synchronous Operations
        /// <summary>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </summary>
        /// <remarks>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </remarks>
        /// <param name="jobId">The job id to change status of</param>
        /// <param name="status">New job status</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ServiceJobAction</returns>
        ServiceJobAction AdminServiceJobsChangeStatus(string jobId, ServiceJobAction status, string xImpersonation = null);

        /// <summary>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </summary>
        /// <remarks>
        /// Change job status. Valid status names are: &quot;Start&quot;, &quot;Pause&quot;, &quot;Resume&quot; and &quot;Stop&quot;.
        /// </remarks>
        /// <param name="jobId">The job id to change status of</param>
        /// <param name="status">New job status</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of ServiceJobAction</returns>
        ApiResponse<ServiceJobAction> AdminServiceJobsChangeStatusWithHttpInfo(string jobId, ServiceJobAction status, string xImpersonation = null);
        /// <summary>
        /// Create job
        /// </summary>
        /// <remarks>
        /// Create a new job with the specified job configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to create</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>string</returns>
        string AdminServiceJobsCreate(ServiceJob serviceJob, string xImpersonation = null);

        /// <summary>
        /// Create job
        /// </summary>
        /// <remarks>
        /// Create a new job with the specified job configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to create</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of string</returns>
        ApiResponse<string> AdminServiceJobsCreateWithHttpInfo(ServiceJob serviceJob, string xImpersonation = null);
        /// <summary>
        /// Delete job
        /// </summary>
        /// <remarks>
        /// Delete the specified jobId. If Job is running at the time of deletion it will be stopped first
        /// </remarks>
        /// <param name="jobId">Job id to delete</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>bool</returns>
        bool AdminServiceJobsDelete(string jobId, string xImpersonation = null);

        /// <summary>
        /// Delete job
        /// </summary>
        /// <remarks>
        /// Delete the specified jobId. If Job is running at the time of deletion it will be stopped first
        /// </remarks>
        /// <param name="jobId">Job id to delete</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of bool</returns>
        ApiResponse<bool> AdminServiceJobsDeleteWithHttpInfo(string jobId, string xImpersonation = null);
        /// <summary>
        /// Delete job logs
        /// </summary>
        /// <remarks>
        /// Deletes all logs related to the specified jobId
        /// </remarks>
        /// <param name="jobId">Job id to delete logs from</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns></returns>
        void AdminServiceJobsDeleteLogs(string jobId, string xImpersonation = null);

        /// <summary>
        /// Delete job logs
        /// </summary>
        /// <remarks>
        /// Deletes all logs related to the specified jobId
        /// </remarks>
        /// <param name="jobId">Job id to delete logs from</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> AdminServiceJobsDeleteLogsWithHttpInfo(string jobId, string xImpersonation = null);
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
        /// <returns>ServiceJob</returns>
        ServiceJob AdminServiceJobsGet(string jobId, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null);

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
        /// <returns>ApiResponse of ServiceJob</returns>
        ApiResponse<ServiceJob> AdminServiceJobsGetWithHttpInfo(string jobId, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null);
        /// <summary>
        /// Get JobDefault settings
        /// </summary>
        /// <remarks>
        /// Gets all job default settings (without including job specific settings)
        /// </remarks>
        /// <param name="jobId">Get settings for specific jobId</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ServiceJobDefaults</returns>
        ServiceJobDefaults AdminServiceJobsGetDefaults(string jobId, string xImpersonation = null);

        /// <summary>
        /// Get JobDefault settings
        /// </summary>
        /// <remarks>
        /// Gets all job default settings (without including job specific settings)
        /// </remarks>
        /// <param name="jobId">Get settings for specific jobId</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of ServiceJobDefaults</returns>
        ApiResponse<ServiceJobDefaults> AdminServiceJobsGetDefaultsWithHttpInfo(string jobId, string xImpersonation = null);
        /// <summary>
        /// Get job progress
        /// </summary>
        /// <remarks>
        /// Get job progress with specified jobId
        /// </remarks>
        /// <param name="jobId">The job id to get status for</param>
        /// <param name="jobClassType">Filter job list by specific jobClassType (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ServiceJobProgress</returns>
        ServiceJobProgress AdminServiceJobsGetProgress(string jobId, ServiceJobClassType? jobClassType = null, string xImpersonation = null);

        /// <summary>
        /// Get job progress
        /// </summary>
        /// <remarks>
        /// Get job progress with specified jobId
        /// </remarks>
        /// <param name="jobId">The job id to get status for</param>
        /// <param name="jobClassType">Filter job list by specific jobClassType (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of ServiceJobProgress</returns>
        ApiResponse<ServiceJobProgress> AdminServiceJobsGetProgressWithHttpInfo(string jobId, ServiceJobClassType? jobClassType = null, string xImpersonation = null);
        /// <summary>
        /// Create job configuration template (for all job types)
        /// </summary>
        /// <remarks>
        /// Returns a new job configuration with all valid job settings
        /// </remarks>
        /// <param name="targetClassTypeForSettings">Job type and job configuration to create as template (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="serviceJob">Job configuration to create (optional)</param>
        /// <returns>ServiceJob</returns>
        ServiceJob AdminServiceJobsInitialize(ServiceJobClassType? targetClassTypeForSettings = null, string xImpersonation = null, ServiceJob serviceJob = null);

        /// <summary>
        /// Create job configuration template (for all job types)
        /// </summary>
        /// <remarks>
        /// Returns a new job configuration with all valid job settings
        /// </remarks>
        /// <param name="targetClassTypeForSettings">Job type and job configuration to create as template (optional)</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <param name="serviceJob">Job configuration to create (optional)</param>
        /// <returns>ApiResponse of ServiceJob</returns>
        ApiResponse<ServiceJob> AdminServiceJobsInitializeWithHttpInfo(ServiceJobClassType? targetClassTypeForSettings = null, string xImpersonation = null, ServiceJob serviceJob = null);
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
        /// <returns>List&lt;ServiceJob&gt;</returns>
        List<ServiceJob> AdminServiceJobsList(ServiceJobProduct? product = null, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null);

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
        /// <returns>ApiResponse of List&lt;ServiceJob&gt;</returns>
        ApiResponse<List<ServiceJob>> AdminServiceJobsListWithHttpInfo(ServiceJobProduct? product = null, ServiceJobClassType? jobClassTypeFilter = null, bool? fetchRunning = null, bool? fetchNonRunning = null, bool? fetchDetails = null, string xImpersonation = null);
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
        /// <returns>ServiceJobLogEntries</returns>
        ServiceJobLogEntries AdminServiceJobsListLogs(string jobId, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ServiceJobFilterSort serviceJobFilterSort = null);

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
        /// <returns>ApiResponse of ServiceJobLogEntries</returns>
        ApiResponse<ServiceJobLogEntries> AdminServiceJobsListLogsWithHttpInfo(string jobId, string xImpersonation = null, bool? summary = null, int? pagesize = null, int? pagenum = null, ServiceJobFilterSort serviceJobFilterSort = null);
        /// <summary>
        /// Update job
        /// </summary>
        /// <remarks>
        /// Update the job with the specified jobId. If job is running it will be stopped first to update configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to update</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns></returns>
        void AdminServiceJobsUpdate(ServiceJob serviceJob, string xImpersonation = null);

        /// <summary>
        /// Update job
        /// </summary>
        /// <remarks>
        /// Update the job with the specified jobId. If job is running it will be stopped first to update configuration
        /// </remarks>
        /// <param name="serviceJob">Job configuration to update</param>
        /// <param name="xImpersonation">Impersonate a specific userid (optional)</param>
        /// <returns>ApiResponse of Object(void)</returns>
        ApiResponse<Object> AdminServiceJobsUpdateWithHttpInfo(ServiceJob serviceJob, string xImpersonation = null);
        #endregion Synchronous Operations
    }
}
