/*
 * An ApprovalWorkflowException subtype named for notification failures. Each constructor hands its
 * arguments to the base unchanged, so the workflow and request ids survive for handlers.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Exceptions;

[ExcludeFromCodeCoverage]
public class NotifyException : ApprovalWorkflowException
{
    public NotifyException(string message) : base(message)
    {
    }

    public NotifyException(string message, Exception innerException) : base(message, innerException)
    {
    }

    public NotifyException(string? workflowId = null, string? requestId = null, string? message = null, Exception? innerException = null) : base(workflowId, requestId, message, innerException)
    {
    }

    public NotifyException() : base()
    {
    }
}
