/*
 * Contract for checking a task transition: given the flow, current task, next task configuration,
 * target status and user, it returns a validation result asynchronously.
 */
using System.Threading.Tasks;

using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    public interface ITaskValidator
    {
        Task<TaskValidationResult> Validate(Flow flow, FlowTask currentTask, FlowTaskConfig nextTask, FlowTaskStatus type, IWorkflowUser user);
    }
}
