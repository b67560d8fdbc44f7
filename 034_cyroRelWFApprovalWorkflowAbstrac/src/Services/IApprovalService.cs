using cyroRel.WF.Abstractions.Models;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Config;
using cyroRel.WF.ApprovalWorkflow.Abstractions.DTO;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Services
{
    /// <summary>
    /// Entry points for the approval process. Workflow ids address a whole approval, and request
    /// ids address one approver's request within it.
    /// </summary>
    public interface IApprovalService
    {
        string WorkflowDefinitionId { get; }
        /// <summary>
        /// Returns the id of the new approval as a string.
        /// </summary>
        Task<string> CreateNewApproval(NewApprovalRequestDTO approvalRequest);
        Task<ApprovalResultDTO> GetApprovalRequest(string workflowId);
        Task<ApproverResultDTO> GetApproverRequest(string requestId);
        /// <summary>
        /// returnHidden defaults to false; lang selects the caption language and may be null.
        /// </summary>
        Task<ApprovalActionsDTO> GetApprovalActions(string workflowId, string userId, bool returnHidden = false, string lang = null);
        Task<ApproverActionsDTO> GetApproverActions(string workflowId, string userId, string lang = null);
        /// <summary>
        /// Paged: skip 0 and take 20 return the first twenty; null filters are omitted.
        /// </summary>
        Task<IEnumerable<ApprovalResultDTO>> GetPendingApprovals(string userId = null, string itemUri = null, int skip = 0, int take = 20);
        /// <summary>
        /// Same paging defaults as GetPendingApprovals; term and status narrow the list when given.
        /// </summary>
        Task<ApproverRequestListDTO> GetApproverRequests(string workflowId, string userId = null, int skip = 0, int take = 20, string term = null, IEnumerable<ApprovalStatus> status = null, string lang = null);
        Task<bool> RemoveRequest(string workflowId, string requestId, string comment);
        Task<bool> SetApproverResponse(string requestId, ApproverResponse approverResponse);
        Task<bool> CancelWorkflow(string workflowId, string reason);
        /// <summary>
        /// The cancellation token defaults to none, so the call cannot be cancelled unless one is
        /// passed.
        /// </summary>
        Task<bool> ResumeWorkflow(string workflowId, string userId, CancellationToken cancellationToken = default);
        Task<bool> SuspendWorkflow(string workflowId, string userId, string reason = null, CancellationToken cancellationToken = default);
        /// <summary>
        /// response is optional; when null, no specific response is named in the check.
        /// </summary>
        Task<bool> IsUserAllowedToRespond(string workflowId, string requestId, string userId, ApproverActionResponse? response = null);
        Task PublishApprovalVerdict(string workflowId, ApprovalStatus approvalStatus);
        Task<bool> AddApprover(string workflowId, IWorkflowPrincipalRef principalRef, string comment);
        Task SetInquiryResponse(string requestId, string inquiryId, string userId, string response);
        /// <summary>
        /// Returns the id of the created inquiry, for later use with SetInquiryResponse.
        /// </summary>
        Task<string> CreateInquiry(string requestId, string userId, string receiverId, string question);
        Task<ApprovalVariantConfig> GetVariantConfigFromWorkflow(string workflowId);
        /// <summary>
        /// Determines whether the specified item URIs are allowed based on the provided required content type.
        /// </summary>
        /// <param name="requiredContentType">The required content type that the item URIs must match.</param>
        /// <param name="itemUris">The collection of item URIs to be checked.</param>
        /// <returns>True if all item URIs match the required content type and can be used for approval process; otherwise, false.</returns>
        Task<bool> IsItemUriAllowed(string requiredContentType, IEnumerable<string> itemUris);
    }
}
