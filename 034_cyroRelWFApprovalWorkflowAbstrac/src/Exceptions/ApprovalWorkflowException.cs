/*
 * Base exception for approval workflow errors. It can record an optional workflow id and request
 * id next to the message, and the four-argument constructor is the one that sets them.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class ApprovalWorkflowException : Exception
{
    public string? WorkflowId { get; protected set; }

    public string? RequestId { get; protected set; }

    public ApprovalWorkflowException(string message) : base(message)
    {
    }

    public ApprovalWorkflowException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// A call with one string binds to the message overload, because C# prefers a candidate that
    /// leaves no optional argument omitted; pass workflowId: by name to set only the id.
    /// </summary>
    public ApprovalWorkflowException(string? workflowId = null, string? requestId = null, string? message = null, Exception? innerException = null) : base(message, innerException)
    {
        WorkflowId = workflowId;
        RequestId = requestId;
    }

    public ApprovalWorkflowException()
    {
    }
}
