/*
 * Declares the approval operations as three interfaces: a synchronous set, an asynchronous set,
 * and IApprovalApi, which joins both. Every operation has a plain call returning its result and a
 * WithHttpInfo call returning ApiResponse<T> instead. The async side has four forms of each:
 * plain, WithConfig, WithHttpInfo and WithHttpInfoWithConfig, all with a trailing
 * CancellationToken. Optional parameters default to null, so callers name only what they need.
 * Both halves extend IApiAccessor, which C# treats as one base for IApprovalApi.
 */
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;
using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// The synchronous operations of ApprovalApi (as ApprovalApi.cs implements them).
    /// </summary>
    public interface IApprovalApiSync : IApiAccessor
    {
        /// <summary>
        /// CancelApproval needs only the workflow id. Because apiVersion precedes body, the
        /// positional call CancelApproval(id, "x") sets apiVersion to "x" and leaves body null;
        /// pass body by name to set it.
        /// </summary>
        bool CancelApproval(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default);
        /// <summary>
        /// Each WithHttpInfo member takes exactly the parameters of its plain twin and differs only
        /// in the return type, here ApiResponse&lt;bool&gt; instead of bool.
        /// </summary>
        cyroRel.WF.API.Client.ApiResponse<bool> CancelApprovalWithHttpInfo(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default);
        /// <summary>
        /// workflowId and userId are both required. lang is the first optional slot, so a third
        /// positional string is read as lang, not as apiVersion.
        /// </summary>
        cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO GetApprovalActions(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> GetApprovalActionsWithHttpInfo(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Takes only the workflow id and returns ApprovalResultDTO, the type StartNewApproval also
        /// returns and GetPendingApprovals lists.
        /// </summary>
        cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO GetApprovalRequest(string workflowId, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetApprovalRequestWithHttpInfo(string workflowId, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Has the same parameter shape as GetApprovalActions (workflowId, userId, then lang), but
        /// is typed to ApproverActionsDTO, so the two results are not interchangeable despite the
        /// matching arguments.
        /// </summary>
        cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO GetApproverActions(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> GetApproverActionsWithHttpInfo(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Keyed by requestId rather than workflowId; SetApproverResponse also takes a requestId as
        /// its first argument.
        /// </summary>
        cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO GetApproverRequest(string requestId, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> GetApproverRequestWithHttpInfo(string requestId, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Every parameter is optional. skip and take are nullable ints, so null means none given,
        /// which is distinct from 0. For example, GetPendingApprovals(null, null, 40, 20) passes
        /// skip 40 and take 20 and leaves userId and itemUri null.
        /// </summary>
        List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetPendingApprovals(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// The list stays inside the wrapper, as ApiResponse&lt;List&lt;ApprovalResultDTO&gt;&gt;,
        /// with the same optional filters as GetPendingApprovals.
        /// </summary>
        cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetPendingApprovalsWithHttpInfo(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// The request id and the ApproverResponseRequestDTO are both required, ahead of the
        /// optional strings; the result is a bool, as for CancelApproval.
        /// </summary>
        bool SetApproverResponse(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<bool> SetApproverResponseWithHttpInfo(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// The request DTO is the one required argument. apiVersion and impersonationUid follow as
        /// optional strings, and impersonationUid is the last parameter of every synchronous member
        /// here.
        /// </summary>
        cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO StartNewApproval(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> StartNewApprovalWithHttpInfo(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default);
    }

    /// <summary>
    /// The asynchronous operations of ApprovalApi (as ApprovalApi.cs implements them).
    /// </summary>
    public interface IApprovalApiAsync : IApiAccessor
    {
        /// <summary>
        /// Each async member repeats its sync counterpart's parameters in the same order and
        /// appends an optional CancellationToken. CancelApprovalAsync(id) thus corresponds to
        /// CancelApproval(id) with a default token.
        /// </summary>
        System.Threading.Tasks.Task<bool> CancelApprovalAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The WithConfig variant inserts an Action&lt;Configuration&gt; just before
        /// impersonationUid. A positional call CancelApprovalAsync(id, v, b, uid) cannot simply be
        /// renamed to this form: uid would land in the callback slot and fail to compile. Move it
        /// one place right, or pass it by name.
        /// </summary>
        System.Threading.Tasks.Task<bool> CancelApprovalWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns Task&lt;ApiResponse&lt;bool&gt;&gt; where CancelApprovalAsync returns
        /// Task&lt;bool&gt;; the parameters are otherwise identical.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelApprovalWithHttpInfoAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Combines both variants, the ApiResponse result and the configuration callback, with the
        /// callback in the same slot as in CancelApprovalWithConfigAsync.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelApprovalWithHttpInfoWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> GetApprovalActionsAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The callback comes after lang and apiVersion, so positions three and four stay strings
        /// and the fifth is the Action.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO> GetApprovalActionsWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO>> GetApprovalActionsWithHttpInfoAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalActionsDTO>> GetApprovalActionsWithHttpInfoWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetApprovalRequestAsync(string workflowId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// With a single required id, the callback sits third: workflowId, apiVersion,
        /// configuration, impersonationUid, cancellationToken.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> GetApprovalRequestWithConfigAsync(string workflowId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetApprovalRequestWithHttpInfoAsync(string workflowId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Wraps ApprovalResultDTO in ApiResponse inside the Task, with the callback in third
        /// position as in GetApprovalRequestWithConfigAsync.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetApprovalRequestWithHttpInfoWithConfigAsync(string workflowId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> GetApproverActionsAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Matches GetApprovalActionsWithConfigAsync in parameter order; only the result type,
        /// ApproverActionsDTO, differs.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO> GetApproverActionsWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO>> GetApproverActionsWithHttpInfoAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverActionsDTO>> GetApproverActionsWithHttpInfoWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> GetApproverRequestAsync(string requestId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Same layout as GetApprovalRequestWithConfigAsync, keyed by requestId and returning
        /// ApproverResultDTO.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO> GetApproverRequestWithConfigAsync(string requestId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO>> GetApproverRequestWithHttpInfoAsync(string requestId, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApproverResultDTO>> GetApproverRequestWithHttpInfoWithConfigAsync(string requestId, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// All arguments are optional, so GetPendingApprovalsAsync() is a valid call, and a token
        /// can be given alone as cancellationToken: token.
        /// </summary>
        System.Threading.Tasks.Task<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetPendingApprovalsAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The callback follows the four filters and apiVersion, making it the sixth parameter.
        /// Named arguments such as take: 20, configuration: c keep such calls readable.
        /// </summary>
        System.Threading.Tasks.Task<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> GetPendingApprovalsWithConfigAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>>> GetPendingApprovalsWithHttpInfoAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>>> GetPendingApprovalsWithHttpInfoWithConfigAsync(string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// requestId and the DTO stay required in every async form of this operation, ahead of all
        /// optional parameters.
        /// </summary>
        System.Threading.Tasks.Task<bool> SetApproverResponseAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<bool> SetApproverResponseWithConfigAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> SetApproverResponseWithHttpInfoAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The bool is wrapped twice, as Task&lt;ApiResponse&lt;bool&gt;&gt;, so awaiting gives the
        /// ApiResponse rather than the bool.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> SetApproverResponseWithHttpInfoWithConfigAsync(string requestId, ApproverResponseRequestDTO approverResponseRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> StartNewApprovalAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The configuration parameter is a callback of type Action&lt;Configuration&gt;, not a
        /// Configuration value. Its default is null, so passing null is the same as omitting it.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO> StartNewApprovalWithConfigAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> StartNewApprovalWithHttpInfoAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Last of the 32 async members: eight operations in four forms each, against 16 sync
        /// members in two forms each.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<cyroRel.WF.ApprovalWorkflow.Abstractions.DTO.ApprovalResultDTO>> StartNewApprovalWithHttpInfoWithConfigAsync(NewApprovalRequestDTO newApprovalRequestDTO, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// All operations of ApprovalApi.
    /// </summary>
    public interface IApprovalApi : IApprovalApiSync, IApprovalApiAsync
    {
    }
}
