/*
 * Per-definition workflow info contract: fixed identity (definition id, icon, start link, variant)
 * plus localized caption and description, and status, step and progress queries that each take an
 * IWorkflowData instance. Step queries are asynchronous and take the user id and lang;
 * GetCurrentSteps and GetWorkflowStepInfo also take a withActions flag.
 */
using cyroRel.WF.Abstractions.DTO;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowInfoService
    {
        public string DefinitionId { get; }
        string Icon { get; }
        Uri StartLink { get; }
        bool StartLinkRequiresParameters { get; }
        string VariantName { get; }

        string GetDescription(string lang);

        string GetCaption(string lang);

        string GetStatus<T>(string wfStatus, T data, string lang) where T : IWorkflowData;

        string GetStatusReason<T>(T data, string lang) where T : IWorkflowData;

        /// <summary>
        /// Same name and leading parameters as the string overload but without lang; the two can't
        /// differ by return type alone, so leaving lang out is what selects this overload.
        /// </summary>
        WorkflowStatusDTO GetStatus<T>(string wfStatus, T data) where T : IWorkflowData;

        Task<IEnumerable<WorkflowStepInfoDTO>> GetAllSteps<T>(T data, string lang, string userId) where T : IWorkflowData;
        Task<IEnumerable<WorkflowStepInfoDTO>> GetCurrentSteps<T>(string workflowId, T data, bool withActions, string userid, string lang) where T : IWorkflowData;

        /// <summary>
        /// step is typed object, so callers pass whatever step value the implementation works with.
        /// </summary>
        Task<WorkflowStepInfoDTO> GetWorkflowStepInfo(string workflowId, object step, bool withActions, string userId, string lang);

        Task<IEnumerable<object>> GetProgressDetails<T>(T data, string lang) where T : IWorkflowData;

        /// <summary>
        /// The only member here that takes a cancellation token; it defaults to
        /// CancellationToken.None.
        /// </summary>
        Task<bool> IsItemUriAllowed(string itemUri, CancellationToken cancellationToken = default);
    }
}
