using Nornenia.Unify.Common.Job;
using System.Threading.Tasks;

namespace cyroRel.API
{
    /// <summary>
    /// Interface describing the necessary properties and methods to query and create jobs for the jobqueue.
    /// </summary>
    public interface IJobQueueProvider
    {
        /// <summary>
        /// Creates a new job on the hierarchy server in the job queue.
        /// </summary>
        /// <param name="jobType">The job type to add in the job queue.</param>
        /// <param name="itemOrLinkUri">The item or link URI the job is meant for.</param>
        /// <param name="settings">Serialized job settings as byte array</param>
        /// <returns>The creation result with its according job id.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult<int>> JobQueue_AddAsync(string jobType, string itemOrLinkUri, byte[] settings);

        /// <summary>
        /// Gets all found jobs for a given job type and item URI
        /// </summary>
        /// <param name="jobType">The job type to query</param>
        /// <param name="itemOrLinkUri">The item or link URI the job is meant for</param>
        /// <returns>A list of found jobs. If there are no jobs null will be returned.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult<System.Collections.Generic.List<cyroRelJob>>> JobQueue_FindJobAsync(string jobType, string itemOrLinkUri);

        /// <summary>
        /// Gets the latest job stored in the job queue for a given job type and item or link URI.
        /// </summary>
        /// <param name="jobType">The job type to query</param>
        /// <param name="itemOrLinkUri">The item or link URI the job is meant for</param>
        /// <returns>The latest found job. If there is no job null will returned.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult<cyroRelJob>> JobQueue_FindJobLatestAsync(string jobType, string itemOrLinkUri);

        /// <summary>
        /// Gets a specific job by its id.
        /// </summary>
        /// <param name="jobId">The id of the job to query.</param>
        /// <returns>The found job entity.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult<cyroRelJob>> JobQueue_GetJobAsync(int jobId);
    }
}
