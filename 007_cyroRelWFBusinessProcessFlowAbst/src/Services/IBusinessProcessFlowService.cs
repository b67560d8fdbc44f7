using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;
using cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Services
{
    /// <summary>
    /// Main entry point for running flows and tasks.
    /// </summary>
    public interface IBusinessProcessFlowService
    {
        /// <summary>
        /// Create a flow from a specified configuration.
        /// </summary>
        /// <param name="start"></param>
        /// <param name="config"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Newly started <see cref="Flow"/></returns>
        Task<Flow> CreateFlow(StartBusinessProcessFlowDTO start, FlowConfig config = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Register responses to the current task assigned to the user.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="userId"></param>
        /// <param name="response"></param>
        /// <param name="comment"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task RespondToTask(string flowId, string taskId, string userId, FlowTaskStatus response, string comment = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Transfer task assignee role to another user.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="userId"></param>
        /// <param name="nextAssignee"></param>
        /// <param name="comment"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task ForwardTask(string flowId, string taskId, string userId, IWorkflowPrincipalRef nextAssignee, string comment = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get flow by ID or task ID.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<Flow> GetFlow(string flowId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get <see cref="WorkflowAction"/> for a specified task or just active tasks for a specific user.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="lang"></param>
        /// <param name="embedded"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IEnumerable<WorkflowAction>> GetTaskActions(string flowId, string userId, string taskId = null, string lang = null, bool embedded = true,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Get <see cref="WorkflowAction"/> for a specified task or just active tasks for a specific user.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="userId"></param>
        /// <param name="taskId"></param>
        /// <param name="lang"></param>
        /// <param name="embedded"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<IEnumerable<WorkflowAction>> GetTaskAdminActions(string flowId, string userId, string taskId = null, string lang = null, bool embedded = true,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Inserts a task at a position in the flow's task list and returns the updated flow.
        /// </summary>
        Task<Flow> InsertTask(string flowId, int index, FlowTask task, string userId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Releases a reservation made by ReserveTask.
        /// </summary>
        Task ClearReserve(string flowId, string taskId, string userId, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Raises the web event configured for flowEvent. It takes no cancellation token.
        /// </summary>
        Task CallWebHookEvent(Flow flow, FlowTask task, FlowEvent flowEvent, IWorkflowPrincipalRef principal);

        /// <summary>
        /// Receive reservation of a task to a user.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="userId"></param>
        /// <param name="until"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task ReserveTask(string flowId, string taskId, string userId, DateTimeOffset until, CancellationToken cancellationToken = default(CancellationToken));


        /// <summary>
        /// Create inquiry on a specified task to a receiver.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="userId"></param>
        /// <param name="receiver"></param>
        /// <param name="question"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<string> CreateInquiry(string flowId, string taskId, string userId, IWorkflowPrincipalRef receiver, string question,
            CancellationToken cancellationToken = default(CancellationToken));
        
        /// <summary>
        /// Answer inquiry by receiver.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="userId"></param>
        /// <param name="inquiryId"></param>
        /// <param name="answer"></param>
        /// <param name="cancellationToken"></param>
        Task RespondToInquiry(string flowId, string taskId, string userId, string inquiryId, string answer,
            CancellationToken cancellationToken = default(CancellationToken));

        /// <param name="workflowId"></param>
        /// <param name="userId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>True if flow resumed. False if flow was not in suspend state.</returns>
        Task<bool> ResumeWorkflow(string workflowId, string userId, CancellationToken cancellationToken = default(CancellationToken));

        /// <param name="workflowId"></param>
        /// <param name="userId"></param>
        /// <param name="reason"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>True if flow suspended. False if flow was already in suspend state.</returns>
        Task<bool> SuspendWorkflow(string workflowId, string userId, string reason = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Suspend all flows that are running.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="reason"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Number of flows that was suspended.</returns>
        Task<int> SuspendAll(string userId, string reason = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Resume all flows that are suspended.
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>Number of flows that was resumed.</returns>
        Task<int> ResumeAll(string userId, CancellationToken cancellationToken = default(CancellationToken));

        /// <param name="flowId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns>True if flow was suspended. Otherwise false</returns>
        Task<bool> IsSuspended(string flowId, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Sends notifications for sendEvent. systemReceiver is the receiver for SystemDefined
        /// entries, and args feed template values.
        /// </summary>
        Task SendNotification(Flow flow, FlowTask task, FlowEvent sendEvent, IEnumerable<EventNotificationConfig> notificationConfigs, IWorkflowPrincipalRef systemReceiver = null, IDictionary<string, object> args = null, FlowEventLogEntry associatedEvent = null, CancellationToken cancellationToken = default(CancellationToken));
        /// <summary>
        /// Writes item notes for sendEvent from the given configs, using args for template values.
        /// </summary>
        Task CreateItemNote(Flow flow, FlowTask task, FlowEvent sendEvent, IEnumerable<EventItemNoteConfig> itemNoteConfigs, IDictionary<string, object> args = null, FlowEventLogEntry associatedEvent = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Adds item URIs to a flow. containsPrimary marks whether the set includes the primary
        /// item.
        /// </summary>
        Task AddItems(string flowId, string taskId, string userId, IEnumerable<string> items, bool containsPrimary, CancellationToken cancellationToken = default(CancellationToken));

        /// <param name="flowId"></param>
        /// <param name="userId"></param>
        /// <param name="newAssignee"></param>
        /// <param name="taskId"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        Task<bool> DelegateTask(string flowId, string userId, WorkflowPrincipalRef newAssignee, string taskId = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Cancel flow.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="userId"></param>
        /// <param name="reason"></param>
        /// <param name="cancellationToken"></param>
        /// <returns><i>True</i> if flow was canceled, otherwise <i>false</i>.</returns>
        Task<bool> CancelFlow(string flowId, string userId, string reason = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Terminate flow. Flow can be resumed.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="userId"></param>
        /// <param name="reason"></param>
        /// <param name="cancellationToken"></param>
        /// <returns> <i>True</i> if flow was terminated, otherwise <i>false</i>.</returns>
        Task<bool> TerminateFlow(string flowId, string userId, string reason = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Validates the implementation of the flow task validator.
        /// </summary>
        /// <param name="flow"></param>
        /// <param name="currentTask"></param>
        /// <param name="nextTask"></param>
        /// <param name="reaction"></param>
        /// <param name="user"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        /// <exception cref="FlowValidationException"></exception>
        /// <exception cref="FlowException"></exception>
        Task ValidateTask(Flow flow, FlowTask currentTask, FlowTaskConfig nextTask, FlowTaskStatus reaction, IWorkflowUser user, CancellationToken cancellationToken = default(CancellationToken));
    }
}
