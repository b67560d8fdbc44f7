/*
 * Settable description of one workflow step: its texts and status, assignee and responder
 * references, optional creation and response times, its WorkflowAction list and a HasUserActions
 * flag.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowStepInfo
    {
        public string Caption { get; set; }
        public string Description { get; set; }
        public string Comment { get; set; }
        public string Status { get; set; }
        public WorkflowPrincipalRef Assignee { get; set; }
        public WorkflowPrincipalRef Responder { get; set; }
        /// <summary>
        /// Nullable, so null is a valid value here, as it is for CreationTime.
        /// </summary>
        public DateTimeOffset? ResponseTime { get; set; }
        public DateTimeOffset? CreationTime { get; set; }
        public IEnumerable<WorkflowAction> Actions { get; set; }
        public bool HasUserActions { get; set; }
    }
}
