/*
 * Minimal principal reference: a WorkflowPrincipalType, a UID and a dictionary of extra values.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowPrincipalRef
    {
        WorkflowPrincipalType Type { get; }
        string UID { get; }
        IDictionary<string, object> AdditionalData { get; }
    }
}
