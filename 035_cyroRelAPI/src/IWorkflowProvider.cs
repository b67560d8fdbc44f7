/*
 * Declares async queries, without parameters, for the user's workflow tasks, workflows, and
 * whether workflow is visible to them.
 */
using Nornenia.Unify.Common;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public interface IWorkflowProvider
    {
        Task<HierarchyProviderResult<List<WorkflowTask>>> Workflow_GetUserTasksAsync();
        Task<HierarchyProviderResult<List<Workflow>>> Workflow_GetUserWorkflowsAsync();
        Task<HierarchyProviderResult<bool>> Workflow_VisibleForUserAsync();
    }
}
