using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public interface IWorkflowProvider
    {
        /// <summary>
        /// Lists the tasks of the current user.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<WorkflowTask>>> Workflow_GetUserTasksAsync();
#endif
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<List<Workflow>>> Workflow_GetUserWorkflowsAsync();
#endif
        /// <summary>
        /// Reports whether the workflow feature is shown to the current user.
        /// </summary>
#if HIERARCHYPROVIDER_PENDING // not implemented by HierarchyProvider yet (issue 5)
        Task<HierarchyProviderResult<bool>> Workflow_VisibleForUserAsync();
#endif
    }
}
