/*
 * Declares the business process flow operations in three interfaces: a synchronous one, an
 * asynchronous one, and IBusinessProcessFlowApi joining them. They follow the same plain,
 * WithHttpInfo and WithConfig pattern as the approval interfaces. There are six operations, and
 * every one except the start call is keyed by a flow id; the start call takes a DTO. Three return
 * FlowDTO, and GetActions returns a list. The two with no result are void in sync form and a
 * non-generic Task in async form, and their HttpInfo forms are typed ApiResponse<Object>.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using cyroRel.WF.BusinessProcessFlow.Abstractions.Config;
using cyroRel.WF.BusinessProcessFlow.Abstractions.DTO;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// The synchronous operations of BusinessProcessFlowApi (as BusinessProcessFlowApi.cs implements them).
    /// </summary>
    public interface IBusinessProcessFlowApiSync : IApiAccessor
    {
        /// <summary>
        /// flowId, taskId and userId are all required. embedded is a nullable bool, so its default
        /// null is distinct from false.
        /// </summary>
        List<WorkflowAction> GetActions(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string));
        /// <summary>
        /// Same parameters as GetActions; the result is
        /// ApiResponse&lt;List&lt;WorkflowAction&gt;&gt;.
        /// </summary>
        ApiResponse<List<WorkflowAction>> GetActionsWithHttpInfo(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string));
        /// <summary>
        /// Needs only flowId and returns FlowDTO, as InsertTask and StartBusinessProcessFlow also
        /// do.
        /// </summary>
        FlowDTO GetBusinessProcessFlow(string flowId, string apiVersion = default(string), string impersonationUid = default(string));
        cyroRel.WF.API.Client.ApiResponse<FlowDTO> GetBusinessProcessFlowWithHttpInfo(string flowId, string apiVersion = default(string), string impersonationUid = default(string));
        /// <summary>
        /// index is a plain, non-nullable int and comes second, between flowId and userId. With the
        /// FlowTaskConfig, all four are required, so InsertTask(flow, 2, user, cfg) is the shortest
        /// valid call.
        /// </summary>
        FlowDTO InsertTask(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string));
        cyroRel.WF.API.Client.ApiResponse<FlowDTO> InsertTaskWithHttpInfo(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string));
        /// <summary>
        /// Returns nothing. The response DTO is optional and sits after apiVersion, so passing it
        /// positionally needs a placeholder: RespondToTask(flow, task, null, dto).
        /// </summary>
        void RespondToTask(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string));
        /// <summary>
        /// With no typed result, the HttpInfo form is declared as ApiResponse&lt;Object&gt;.
        /// </summary>
        cyroRel.WF.API.Client.ApiResponse<Object> RespondToTaskWithHttpInfo(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string));
        /// <summary>
        /// The only operation not keyed by a flow id; the StartBusinessProcessFlowDTO is its single
        /// required argument.
        /// </summary>
        FlowDTO StartBusinessProcessFlow(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string));
        /// <summary>
        /// Same single DTO argument; ApiResponse&lt;FlowDTO&gt; replaces FlowDTO as the result.
        /// </summary>
        cyroRel.WF.API.Client.ApiResponse<FlowDTO> StartBusinessProcessFlowWithHttpInfo(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string));
        /// <summary>
        /// Also returns nothing. body is an optional String after apiVersion, so
        /// TerminateBusinessProcessFlow(flow, null, text) passes text as body.
        /// </summary>
        void TerminateBusinessProcessFlow(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string));
        /// <summary>
        /// Typed ApiResponse&lt;Object&gt; for the same reason as RespondToTaskWithHttpInfo: the
        /// operation has no typed result.
        /// </summary>
        cyroRel.WF.API.Client.ApiResponse<Object> TerminateBusinessProcessFlowWithHttpInfo(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string));
    }

    /// <summary>
    /// The asynchronous operations of BusinessProcessFlowApi (as BusinessProcessFlowApi.cs implements them).
    /// </summary>
    public interface IBusinessProcessFlowApiAsync : IApiAccessor
    {
        /// <summary>
        /// Appends an optional CancellationToken to the GetActions parameters; everything else
        /// matches the sync form.
        /// </summary>
        System.Threading.Tasks.Task<List<WorkflowAction>> GetActionsAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The callback is the sixth parameter, after embedded and apiVersion. Its default is
        /// written default(Action&lt;Configuration&gt;), which is null.
        /// </summary>
        System.Threading.Tasks.Task<List<WorkflowAction>> GetActionsWithConfigAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Typed Task&lt;ApiResponse&lt;List&lt;WorkflowAction&gt;&gt;&gt;, so awaiting gives the
        /// wrapper, not the list.
        /// </summary>
        System.Threading.Tasks.Task<ApiResponse<List<WorkflowAction>>> GetActionsWithHttpInfoAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<ApiResponse<List<WorkflowAction>>> GetActionsWithHttpInfoWithConfigAsync(string flowId, string taskId, string userId, bool? embedded = default(bool?), string apiVersion = default(string), Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Awaiting gives FlowDTO directly; the HttpInfo variants give ApiResponse&lt;FlowDTO&gt;
        /// instead.
        /// </summary>
        System.Threading.Tasks.Task<FlowDTO> GetBusinessProcessFlowAsync(string flowId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<FlowDTO> GetBusinessProcessFlowWithConfigAsync(string flowId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> GetBusinessProcessFlowWithHttpInfoAsync(string flowId, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> GetBusinessProcessFlowWithHttpInfoWithConfigAsync(string flowId, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<FlowDTO> InsertTaskAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// index stays the second argument here too, and the callback follows apiVersion as the
        /// sixth parameter.
        /// </summary>
        System.Threading.Tasks.Task<FlowDTO> InsertTaskWithConfigAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Wrapper form of InsertTaskAsync; all four leading arguments remain required.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> InsertTaskWithHttpInfoAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> InsertTaskWithHttpInfoWithConfigAsync(string flowId, int index, string userId, FlowTaskConfig flowTaskConfig, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// For an operation with no result, the async plain form is a non-generic Task, so awaiting
        /// it yields no value.
        /// </summary>
        System.Threading.Tasks.Task RespondToTaskAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Parameter order is flowId, taskId, apiVersion, taskResponseDTO, configuration,
        /// impersonationUid, cancellationToken: the optional DTO comes before the callback.
        /// </summary>
        System.Threading.Tasks.Task RespondToTaskWithConfigAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns Task&lt;ApiResponse&lt;Object&gt;&gt;, matching the sync
        /// RespondToTaskWithHttpInfo.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> RespondToTaskWithHttpInfoAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> RespondToTaskWithHttpInfoWithConfigAsync(string flowId, string taskId, string apiVersion = default(string), TaskResponseDTO taskResponseDTO = default(TaskResponseDTO), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// StartBusinessProcessFlowAsync(dto) is the shortest call; apiVersion, impersonationUid
        /// and the token are optional.
        /// </summary>
        System.Threading.Tasks.Task<FlowDTO> StartBusinessProcessFlowAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The DTO is the first parameter, so the callback is third: DTO, apiVersion,
        /// configuration.
        /// </summary>
        System.Threading.Tasks.Task<FlowDTO> StartBusinessProcessFlowWithConfigAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> StartBusinessProcessFlowWithHttpInfoAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Combines the ApiResponse result with the callback in third position, as in
        /// StartBusinessProcessFlowWithConfigAsync.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<FlowDTO>> StartBusinessProcessFlowWithHttpInfoWithConfigAsync(StartBusinessProcessFlowDTO startBusinessProcessFlowDTO, string apiVersion = default(string), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The async forms split as for RespondToTask: Task for the plain and WithConfig forms,
        /// Task&lt;ApiResponse&lt;Object&gt;&gt; for the HttpInfo ones.
        /// </summary>
        System.Threading.Tasks.Task TerminateBusinessProcessFlowAsync(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// body comes before the callback: flowId, apiVersion, body, configuration,
        /// impersonationUid, cancellationToken.
        /// </summary>
        System.Threading.Tasks.Task TerminateBusinessProcessFlowWithConfigAsync(string flowId, string apiVersion = default(string), String body = default(String), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> TerminateBusinessProcessFlowWithHttpInfoAsync(string flowId, string apiVersion = default(string), String body = default(String), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Last of 24 async members, four for each of the six operations, against 12 sync members.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Object>> TerminateBusinessProcessFlowWithHttpInfoWithConfigAsync(string flowId, string apiVersion = default(string), String body = default(String), System.Action<cyroRel.WF.API.Client.Configuration> configuration = default(Action<cyroRel.WF.API.Client.Configuration>), string impersonationUid = default(string), System.Threading.CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// All operations of BusinessProcessFlowApi.
    /// </summary>
    public interface IBusinessProcessFlowApi : IBusinessProcessFlowApiSync, IBusinessProcessFlowApiAsync
    {
    }
}
