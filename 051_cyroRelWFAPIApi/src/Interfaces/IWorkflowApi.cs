/*
 * Declares the client contract for ten workflow-service operations. IWorkflowApiSync gives each
 * operation two blocking members: one returns the bare result, and a WithHttpInfo twin returns the
 * same result wrapped in cyroRel.WF.API.Client.ApiResponse<T>. IWorkflowApiAsync gives each
 * operation four Task-returning members. They add a trailing CancellationToken, and in the
 * WithConfig variants they also take an Action<Configuration> delegate. IWorkflowApi joins the two
 * halves, so one implementing class serves both blocking and async callers. Both halves also
 * require IApiAccessor, which that class implements only once.
 */
using cyroRel.WF.Abstractions.DTO;
using cyroRel.WF.Abstractions.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Web;
using System.ComponentModel.DataAnnotations;
using cyroRel.WF.API.Client;
using cyroRel.WF.API.ClientProvider;

namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// The synchronous operations of WorkflowApi (as WorkflowApi.cs implements them).
    /// </summary>
    public interface IWorkflowApiSync : IApiAccessor
    {
        /// <summary>
        /// workflowId is the only required argument; apiVersion, body and impersonationUid default
        /// to null. body is typed as a plain string rather than a DTO, so any text compiles here.
        /// </summary>
        bool CancelWorkflow(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default);
        /// <summary>
        /// Every WithHttpInfo member in this interface repeats the parameter list of the member
        /// above it exactly. Only the return type changes, from T to ApiResponse&lt;T&gt;, so a
        /// caller can switch between the two forms without touching its arguments.
        /// </summary>
        cyroRel.WF.API.Client.ApiResponse<bool> CancelWorkflowWithHttpInfo(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default);
        /// <summary>
        /// itemUri, reason and apiVersion are three adjacent optional strings. A positional call
        /// such as DisableItemUri(id, "some reason") binds the text to itemUri, not reason, and the
        /// compiler cannot catch it, so naming these arguments avoids silent mix-ups.
        /// </summary>
        bool DisableItemUri(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<bool> DisableItemUriWithHttpInfo(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// EnableItemUri has exactly the same signature as DisableItemUri, so replacing one call
        /// with the other compiles without complaint; only the method name decides which operation
        /// runs.
        /// </summary>
        bool EnableItemUri(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<bool> EnableItemUriWithHttpInfo(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// No parameter is required. requiresParameters is bool?, so null, true and false are three
        /// distinct values that can reach the implementation, with null as the default.
        /// </summary>
        List<AvailableWorkflowResultDTO> GetAvailableWorkflows(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<List<AvailableWorkflowResultDTO>> GetAvailableWorkflowsWithHttpInfo(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Singular form: it needs workflowId and returns one PendingUserWorkflowResultDTO, whereas
        /// GetPendingWorkflows below takes no id and returns a List of the same DTO type.
        /// </summary>
        PendingUserWorkflowResultDTO GetPendingWorkflow(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<PendingUserWorkflowResultDTO> GetPendingWorkflowWithHttpInfo(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// All seven parameters are optional. skip and take are int? defaulting to null, and they
        /// sit fourth and fifth after lang, userId and itemUri. A caller that only wants those two
        /// must name them, e.g. GetPendingWorkflows(skip: 20, take: 10).
        /// </summary>
        List<PendingUserWorkflowResultDTO> GetPendingWorkflows(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<List<PendingUserWorkflowResultDTO>> GetPendingWorkflowsWithHttpInfo(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// This is the only operation with two required parameters, workflowId then userId. Both
        /// are strings, so reversing them still compiles. userId is required here but optional in
        /// GetPendingWorkflows.
        /// </summary>
        List<WorkflowAction> GetWorkflowActions(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<List<WorkflowAction>> GetWorkflowActionsWithHttpInfo(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// The result is a Dictionary keyed by string with WorkflowString values; workflowId is
        /// required and lang defaults to null.
        /// </summary>
        Dictionary<string, WorkflowString> GetWorkflowStrings(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<Dictionary<string, WorkflowString>> GetWorkflowStringsWithHttpInfo(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// Every parameter is optional, so HasAnyPendingWorkflows() with no arguments is a valid
        /// call.
        /// </summary>
        bool HasAnyPendingWorkflows(string itemUri = default, string apiVersion = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<bool> HasAnyPendingWorkflowsWithHttpInfo(string itemUri = default, string apiVersion = default, string impersonationUid = default);
        /// <summary>
        /// apiVersion comes first here, while the other operations put it after their own
        /// arguments. StartWorkflow(dto) does not compile, because the first slot is a string. The
        /// request must be passed by name or after an apiVersion argument, and it defaults to null.
        /// </summary>
        bool StartWorkflow(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default);
        cyroRel.WF.API.Client.ApiResponse<bool> StartWorkflowWithHttpInfo(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default);
    }

    /// <summary>
    /// The asynchronous operations of WorkflowApi (as WorkflowApi.cs implements them).
    /// </summary>
    public interface IWorkflowApiAsync : IApiAccessor
    {
        /// <summary>
        /// Each operation has four async forms: plain, WithConfig, WithHttpInfo and
        /// WithHttpInfoWithConfig. The plain and WithHttpInfo forms take the sync parameter list
        /// unchanged and append only a CancellationToken, whose default is CancellationToken.None.
        /// </summary>
        System.Threading.Tasks.Task<bool> CancelWorkflowAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// WithConfig forms insert the Action&lt;Configuration&gt; delegate just before
        /// impersonationUid, not at the end. CancelWorkflowAsync(id, v, b, uid) therefore becomes
        /// CancelWorkflowWithConfigAsync(id, v, b, null, uid). Passing uid in the fourth slot does
        /// not compile, since a string is not an Action.
        /// </summary>
        System.Threading.Tasks.Task<bool> CancelWorkflowWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Returns Task&lt;ApiResponse&lt;bool&gt;&gt;. The token is last, so it can be passed
        /// positionally only after all four strings, or by name.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelWorkflowWithHttpInfoAsync(string workflowId, string apiVersion = default, string body = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Combines both variations: the wrapped response and the configuration delegate. The
        /// delegate again comes before impersonationUid, and the token stays last.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> CancelWorkflowWithHttpInfoWithConfigAsync(string workflowId, string apiVersion = default, string body = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The same three adjacent optional strings as the sync DisableItemUri; the async forms
        /// keep their order, so named arguments are just as useful here.
        /// </summary>
        System.Threading.Tasks.Task<bool> DisableItemUriAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<bool> DisableItemUriWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> DisableItemUriWithHttpInfoAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> DisableItemUriWithHttpInfoWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Same signature as DisableItemUriAsync; a mistaken swap between the two compiles.
        /// </summary>
        System.Threading.Tasks.Task<bool> EnableItemUriAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<bool> EnableItemUriWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> EnableItemUriWithHttpInfoAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> EnableItemUriWithHttpInfoWithConfigAsync(string workflowId, string itemUri = default, string reason = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// requiresParameters keeps its bool? type in all four async forms, with null as the
        /// default.
        /// </summary>
        System.Threading.Tasks.Task<List<AvailableWorkflowResultDTO>> GetAvailableWorkflowsAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<List<AvailableWorkflowResultDTO>> GetAvailableWorkflowsWithConfigAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<AvailableWorkflowResultDTO>>> GetAvailableWorkflowsWithHttpInfoAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<AvailableWorkflowResultDTO>>> GetAvailableWorkflowsWithHttpInfoWithConfigAsync(string lang = default, bool? requiresParameters = default, string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// workflowId stays the only required argument in every async form of GetPendingWorkflow.
        /// </summary>
        System.Threading.Tasks.Task<PendingUserWorkflowResultDTO> GetPendingWorkflowAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<PendingUserWorkflowResultDTO> GetPendingWorkflowWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<PendingUserWorkflowResultDTO>> GetPendingWorkflowWithHttpInfoAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<PendingUserWorkflowResultDTO>> GetPendingWorkflowWithHttpInfoWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<List<PendingUserWorkflowResultDTO>> GetPendingWorkflowsAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Here the delegate takes the seventh slot, after apiVersion. That pushes impersonationUid
        /// to eighth and the token to ninth, so named arguments are the practical way to reach
        /// them.
        /// </summary>
        System.Threading.Tasks.Task<List<PendingUserWorkflowResultDTO>> GetPendingWorkflowsWithConfigAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<PendingUserWorkflowResultDTO>>> GetPendingWorkflowsWithHttpInfoAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<PendingUserWorkflowResultDTO>>> GetPendingWorkflowsWithHttpInfoWithConfigAsync(string lang = default, string userId = default, string itemUri = default, int? skip = default, int? take = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// Both workflowId and userId stay required, in that order, across all four async forms of
        /// GetWorkflowActions.
        /// </summary>
        System.Threading.Tasks.Task<List<WorkflowAction>> GetWorkflowActionsAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<List<WorkflowAction>> GetWorkflowActionsWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WorkflowAction>>> GetWorkflowActionsWithHttpInfoAsync(string workflowId, string userId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<List<WorkflowAction>>> GetWorkflowActionsWithHttpInfoWithConfigAsync(string workflowId, string userId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The async forms return the same Dictionary&lt;string, WorkflowString&gt; shape as the
        /// sync GetWorkflowStrings, inside a Task.
        /// </summary>
        System.Threading.Tasks.Task<Dictionary<string, WorkflowString>> GetWorkflowStringsAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<Dictionary<string, WorkflowString>> GetWorkflowStringsWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Dictionary<string, WorkflowString>>> GetWorkflowStringsWithHttpInfoAsync(string workflowId, string lang = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<Dictionary<string, WorkflowString>>> GetWorkflowStringsWithHttpInfoWithConfigAsync(string workflowId, string lang = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// HasAnyPendingWorkflowsAsync() with no arguments is valid and uses
        /// CancellationToken.None.
        /// </summary>
        System.Threading.Tasks.Task<bool> HasAnyPendingWorkflowsAsync(string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<bool> HasAnyPendingWorkflowsWithConfigAsync(string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> HasAnyPendingWorkflowsWithHttpInfoAsync(string itemUri = default, string apiVersion = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> HasAnyPendingWorkflowsWithHttpInfoWithConfigAsync(string itemUri = default, string apiVersion = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// The async forms of StartWorkflow keep apiVersion first and the request DTO second, so
        /// the same naming rule as the sync call applies.
        /// </summary>
        System.Threading.Tasks.Task<bool> StartWorkflowAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// In the WithConfig forms of StartWorkflow, the delegate follows the DTO and precedes
        /// impersonationUid.
        /// </summary>
        System.Threading.Tasks.Task<bool> StartWorkflowWithConfigAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> StartWorkflowWithHttpInfoAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
        /// <summary>
        /// A member added to IWorkflowApiAsync must be implemented by every class that implements
        /// it, including any class implementing IWorkflowApi.
        /// </summary>
        System.Threading.Tasks.Task<cyroRel.WF.API.Client.ApiResponse<bool>> StartWorkflowWithHttpInfoWithConfigAsync(string apiVersion = default, StartWorkflowRequestDTO startWorkflowRequestDTO = default, System.Action<cyroRel.WF.API.Client.Configuration> configuration = default, string impersonationUid = default, System.Threading.CancellationToken cancellationToken = default);
    }

    /// <summary>
    /// All operations of WorkflowApi.
    /// </summary>
    public interface IWorkflowApi : IWorkflowApiSync, IWorkflowApiAsync
    {
    }
}
