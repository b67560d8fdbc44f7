/*
 * Declares how links are built from a variant config, either for an approval-level action or for
 * an approver response, and how a link is made absolute.
 */
using cyroRel.WF.ApprovalWorkflow.Abstractions.Config;
using cyroRel.WF.ApprovalWorkflow.Abstractions.Models;
using System;
using System.Collections.Generic;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Services
{
    public interface IApprovalLinkGenerator
    {
        /// <summary>
        /// The workflowId may be omitted here, unlike requestId in the response overload.
        /// </summary>
        public Uri Generate(ApprovalVariantConfig variant, ApprovalAction action, string workflowId = null, bool embeddedLayout = false, IDictionary<string, string> optionalQueryStrings = null);
        /// <summary>
        /// A requestId is required here, and pageIndex defaults to 0.
        /// </summary>
        public Uri Generate(ApprovalVariantConfig variant, ApproverActionResponse response, string requestId, bool embeddedLayout = false, IDictionary<string, string> optionalQueryStrings = null, int pageIndex = 0);
        /// <summary>
        /// The baseUrl is optional.
        /// </summary>
        public Uri EnsureAbsoluteUri(Uri uri, Uri baseUrl = null);
    }
}
