/*
 * An ApprovalWorkflowException subtype for refused operations. Every constructor forwards its
 * arguments unchanged to the base, keeping any workflow and request ids passed in.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class NotAllowedException : ApprovalWorkflowException
{
    public NotAllowedException(string message) : base(message)
    {
    }

    public NotAllowedException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public NotAllowedException(string? workflowId = null, string? requestId = null, string? message = null, Exception? innerException = null) : base(workflowId, requestId, message, innerException)
    {
    }

    public NotAllowedException() : base()
    {
    }
}
