using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    /// <summary>
    /// Interface describing the necessary functions for creating, deleting or starting a purge request.
    /// </summary>
    public interface IPurgeRequestProvider
    {
        /// <summary>
        /// Finds all purge requests for the current user.
        /// </summary>
        /// <returns>The global unique ID of the purge request ("&lt;guid>")</returns>
        /// <exception cref="UnexpectedAPIErrorException" />
        Task<HierarchyProviderResult<string>> PurgeRequest_FindForUser();
        /// <summary>
        /// Creates a purge request which is set to initial state.
        /// Filled items are required to deal with created purge request.
        /// </summary>
        /// <param name="name">The name of the purge request (max. 50 characters)</param>
        /// <param name="description">Short description of the purge request</param>
        /// <param name="recursive">[Default = false] True if the purge should be applied to children or only to items which belongs directly to the default elements.
        /// Parameter has no effect if elements has been set based on an <see cref="Nornenia.Unify.Common.Search.SearchQuery" />.</param>
        /// <param name="auditLocation">[Default = CyroRel.AuditData] Item URI of the purge destination where the metadata has been archived after a purge has been performed by an audit job.
        /// Parameter can be NULL or default value if no audit job is desired.</param>
        /// <param name="elementType">[Default = All] The type of elements that can be purged with this request. Default or <see cref="ElementType.All" /> means all types.</param>
        /// <param name="requestFolder">Item URI of the "Purge Requests" folder</param>
        /// <returns>The ID of the created purge request.
        /// The creation result with its according id.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <include file='./CyroRelComments.xml' path='CyroRelAPI/Provider/cyroRelProvider/Comment[@for="PurgeRequest_CreateAsync"]' />
        [System.Runtime.Versioning.SupportedOSPlatform("windows7.0")]
        Task<HierarchyProviderResult<string>> PurgeRequest_CreateAsync(string name, string description, bool recursive = false, ItemURI auditLocation = null, ElementType elementType = ElementType.All, ItemURI requestFolder = null);

        /// <summary>
        /// Deletes the specified purge request.
        /// </summary>
        /// <param name="purgeId">Guid of the purge request</param>
        /// <returns>The result of the delete operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult> PurgeRequest_DeleteAsync(string purgeId);

        /// <summary>
        /// Adds elements to specified purge request. The purge request has to be in 'Prepare' state to add items.<br/>
        /// The user needs, at least, the purge permission on the element defined in the 'PurgeRequestTemplate' to add it to the service.<br/>
        /// An error is returned if the user do not have the permission.
        /// </summary>
        /// <param name="purgeId">Guid of the purge request</param>
        /// <param name="uris">List of Item URIs to add</param>
        /// <returns>The result of the add operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult> PurgeRequest_AddItemsAsync(string purgeId, List<string> uris);

        /// <summary>
        /// Schedules a job to add Items based on the provided search query to the specified purge request.
        /// The purge request has to be in 'Prepare' state to add items.
        /// The created job will only add items the user has the permission to purge.
        /// Returns the jobId of the job to check its execution.
        /// </summary>
        /// <param name="purgeId">Guid of the purge request</param>
        /// <param name="searchQuery">Search query to execute which has its result set as added items in the purge request</param>
        /// <returns>The result and ID of the created job.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        /// <exception cref="UnexpectedAPIErrorException">An unexpected error occured while processing the request on the server.</exception>
        Task<HierarchyProviderResult<int>> PurgeRequest_AddItemsByQueryJobAsync(string purgeId, SearchQuery searchQuery);

        /// <summary>
        /// Ensures the events are registered and the needed lookups are created.<br/>
        /// Function has no effect if data are already created.
        /// </summary>
        /// <returns>The result of the operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult> PurgeRequest_EnsureLookupsAsync();

        /// <summary>
        /// Finishes a purge request - if workflow is needed, workflow will be started if possible.
        /// </summary>
        /// <param name="purgeId">Guid of the purge request</param>
        /// <param name="withoutWorkflow">[Default = false] All next steps must be performed by the initiator.
        /// If this parameter is set to true the evaluation and purge job will be performed immediately without workflow.</param>
        /// <returns>The result of the purge operation.
        /// On error an exception is created which is also contained the the result. The property <see cref="HierarchyProviderResult.HasError"/> indicates an error.</returns>
        Task<HierarchyProviderResult> PurgeRequest_FinishAsync(string purgeId, bool withoutWorkflow = false);
    }
}
